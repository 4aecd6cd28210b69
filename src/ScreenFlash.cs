/*
 * Fades a full-screen image from regColour to flashColour, holds for the given time, then fades
 * back toward regColour and hides the image.
 */
using UnityEngine;
using System.Collections;

public class ScreenFlash : MonoBehaviour {

    public UnityEngine.UI.Image flashImage;

    public float flashTime;
    float lerpTime;

    public Color flashColour, regColour;

    WaitForEndOfFrame wait = new WaitForEndOfFrame();

    public void StartFlash(float flashWait)
    {
        flashImage.color = regColour;
        flashImage.gameObject.SetActive(true);
        lerpTime = 0f;
        StartCoroutine(Flash(flashWait));
    }

    IEnumerator Flash(float flashWait)
    {
        // Lerping from the current colour with a rising factor reaches the target exactly when
        // lerpTime hits 1, after flashTime seconds, and that ends the loop.
        while (flashImage.color.a != flashColour.a)
        {
            lerpTime += Time.deltaTime / flashTime;

            flashImage.color = Color.Lerp(flashImage.color, flashColour, lerpTime);
            yield return wait;
        }

        yield return new WaitForSeconds(flashWait);

        lerpTime = 0f;

        while (flashImage.color.a != 0f)
        {
            lerpTime += Time.deltaTime / flashTime;

            flashImage.color = Color.Lerp(flashImage.color, regColour, lerpTime);
            yield return wait;
        }

        flashImage.gameObject.SetActive(false);
    }
}
