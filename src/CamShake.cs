/*
 * Gives the camera three effects: a random shake that decays on a 0.02 s repeating timer, a short
 * global slow-down of time, and a background colour flash. Update fades the flash back each frame
 * and hides the flash object once the resting colour is reached. Calling shake or freeze again
 * restarts it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CamShake : MonoBehaviour {


    private float curIntensity;


    public float duration;
    public float decreaseAmount;

    public float freezeTime;
    public float freezeDuration;

    public Camera cam;

    public Color bgColour;
    public Color flashColour;
    public float colourSpeed;

    private Transform camTransform;
    public float yPos;
    private float tempSpeed;

    WaitForSeconds shortFreeze;
    public Renderer bgRenderer;

    Material bgMaterial;
    public GameObject flashObj;

    string startShake = "StartShake";
    string startFreeze = "StartFreeze";
    // Use this for initialization
    void Start()
    {
        camTransform = cam.transform;
        // Cached once here, so changing freezeDuration after Start has no effect.
        shortFreeze = new WaitForSeconds(freezeDuration);
        bgMaterial = bgRenderer.material;
    }

    public void FreezeTime()
    {
        StopCoroutine(startFreeze);
        StartCoroutine(startFreeze);
    }

    IEnumerator StartFreeze()
    {
        Time.timeScale = freezeTime;
        // WaitForSeconds counts scaled time, so the real pause is longer than freezeDuration: with
        // 0.1 and freezeTime 0.2 it lasts about 0.5 seconds.
        yield return shortFreeze;
        Time.timeScale = 1f;
    }

    public void ShakeCam(float intensity)
    {
        curIntensity = intensity;
        CancelInvoke(startShake);
        InvokeRepeating(startShake, 0.0f, 0.02f);
    }

    public void StartFlash(float alphaValue)
    {
        decreaseTime = 0.0f;
        flashColour.a = alphaValue / 255;
        bgMaterial.color = flashColour;
        flashObj.SetActive(true);
    }

    void StartShake()
    {
        camPos = camTransform.localPosition;
        // Each tick offsets from the already moved position, so offsets build up until StopShake
        // returns the camera to zero.
        newPos = camPos + Random.insideUnitSphere * curIntensity;
        newPos.z = 0f;
        camTransform.localPosition = newPos;

        if (curIntensity > 0f)
        {
            // With ticks every 0.02 s, intensity 0.13 and decreaseAmount 0.01 take about 14 ticks,
            // roughly 0.28 s.
            curIntensity -= decreaseAmount;
        }
        else if (curIntensity <= 0f)
        {
            curIntensity = 0f;
            StopShake();
        }
    }

    void StopShake()
    {
        CancelInvoke(startShake);
        camTransform.localPosition = Vector3.zero;
    }

	// Update is called once per frame
	void Update () {

        if (bgMaterial.color != bgColour)
        {
            // The fraction grows each frame and Color.Lerp clamps it at 1, so the colour lands
            // exactly on bgColour; with colourSpeed 0.5 that takes about 0.5 s.
            decreaseTime += Time.deltaTime / colourSpeed;
            bgMaterial.color = Color.Lerp(bgMaterial.color, bgColour, decreaseTime);
        }
        else
        {
            flashObj.SetActive(false);
        }
        
		
	}

    float decreaseTime;
    Vector3 camPos;
    Vector3 newPos;
}
