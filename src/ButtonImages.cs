/*
 * Holds the regular and pressed sprites that ButtonClick swaps between.
 */
using UnityEngine;

public class ButtonImages : MonoBehaviour
{
    public Sprite regSprite;
    public Sprite pressedSprite;
}
