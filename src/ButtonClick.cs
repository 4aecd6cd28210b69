/*
 * Swaps a UI Image to the pressed or regular sprite from its ButtonImages on press and release,
 * and plays a click plus a haptic selection pulse unless PlayerSettings turns haptics off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonClick : MonoBehaviour
{
    public AudioSource buttonClickSource;
    public AudioClip click;

    public void ButtonDown(Image button)
    {
        // The Image's own GameObject must carry a ButtonImages component.
        button.sprite = button.gameObject.GetComponent<ButtonImages>().pressedSprite;
        PlayButtonClick();
    }

    public void ButtonUp(Image button)
    {
        button.sprite = button.gameObject.GetComponent<ButtonImages>().regSprite;
    }

    public void PlayButtonClick()
    {
        buttonClickSource.PlayOneShot(click);

        if (!PlayerSettings.hapticOff && HapticPlugin.IsHapticAvailable()) 
            HapticPlugin.Play(HapticPlugin.Type.Selection);
    }
}
