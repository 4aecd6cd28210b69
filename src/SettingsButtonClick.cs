/*
 * Shows the pressed variant of whichever on or off sprite a settings button currently displays,
 * then plays the shared click and haptic through ButtonClick.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsButtonClick : MonoBehaviour
{
    bool settingOn;
    public ButtonClick btnClick;

    public void SettingsButtonDown(Image button)
    {
        if (button.sprite == button.gameObject.GetComponent<SettingsButtonImages>().onRegSprite)
        {
            button.sprite = button.gameObject.GetComponent<SettingsButtonImages>().onPressedSprite;
        }
        else if (button.sprite == button.gameObject.GetComponent<SettingsButtonImages>().offRegSprite)
        {
            button.sprite = button.gameObject.GetComponent<SettingsButtonImages>().offPressedSprite;
        }
        // The click plays even when the sprite matched neither regular sprite.
        btnClick.PlayButtonClick();
    }
}
