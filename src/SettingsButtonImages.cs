/*
 * Holds the regular and pressed sprites for a setting's on and off states.
 */
using UnityEngine;

public class SettingsButtonImages : MonoBehaviour
{
    public Sprite onRegSprite;
    public Sprite onPressedSprite;
    public Sprite offRegSprite;
    public Sprite offPressedSprite;
}
