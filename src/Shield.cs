/*
 * Runs a timed shield. ActivateShield moves this object to the Shield layer, shows the bubble and
 * starts a timer that Update advances in scaled time. Past 0.85 s a child animation loops, from
 * warningTime the renderer flashes, and at maxShieldTime the shield turns off. After a live
 * deactivation the layer stays Shield until the timer reaches maxShieldTime + 0.25 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Shield : MonoBehaviour 
{
	public Transform shieldTransform;

	public bool isFirstShield;
	/// <summary>
	/// Persisted in PlayerPrefs; with a maximum of 3, the first three activations are counted and
	/// the third sets isFirstShield false.
	/// </summary>
	int initialShieldsCount;
	public int maxInitialShields;

	string shieldIn = "Shield_In";
	string shieldOut = "Shield_Out";
	public bool isShieldActive;

	bool isWarning;
	string flashShield = "FlashShield";
	public Animation shieldAnim;
	public Animation shieldChildAnim;
	public MeshRenderer shieldRenderer;
	public Texture[] shieldTextures;

	public UnlockBall unlockBall;

	float timer;
	public float maxShieldTime;
	public float warningTime;
	WaitForSeconds flashWait;

	int shieldLayerIndex;
	int playerLayerIndex;

	public float shieldRotateSpeed;
	public float flashTime;

	void Awake()
	{
		shieldLayerIndex = LayerMask.NameToLayer("Shield");
		playerLayerIndex = LayerMask.NameToLayer("Player");

		initialShieldsCount = PlayerPrefs.GetInt("InitialShieldsCount", initialShieldsCount);

		isFirstShield = initialShieldsCount >= maxInitialShields ? false : true;

		// Built once, so later changes to flashTime have no effect.
		flashWait = new WaitForSeconds(flashTime);
	}

	public void CheckSkin()
	{
		shieldRenderer.material.mainTexture = shieldTextures[unlockBall.GetCurrentSkinIndex()];
	}

	public void ActivateShield()
	{
		if(isFirstShield)
		{
			initialShieldsCount++;
			PlayerPrefs.SetInt("InitialShieldsCount", initialShieldsCount);

			isFirstShield = initialShieldsCount >= maxInitialShields ? false : true;
		}

		gameObject.layer =shieldLayerIndex;
		shieldRenderer.enabled = true;
		shieldAnim.Play(shieldIn);

		isWarning = false;
		timer = 0f;
		isShieldActive = true;
	}

	public void DeactivateShield(bool isPlayerAlive)
	{
		shieldChildAnim.Stop();
		// Stopping by name works because FlashShield is started by the same string; the renderer
		// is switched back on in case a flash left it hidden.
		StopCoroutine(flashShield);
		shieldRenderer.enabled = true;

		isShieldActive = false;

		if(shieldTransform.localScale.x != 0f)
		{
			shieldAnim.Play(shieldOut);
		}

		gameObject.layer = isPlayerAlive ? shieldLayerIndex : playerLayerIndex;
	}

	void Update()
	{
		if(isShieldActive)
		{
			shieldTransform.Rotate(shieldRotateSpeed * Time.deltaTime, 0f, 0f);

			timer += Time.deltaTime;

			if(timer >= 0.85f)
			{
				if(!shieldChildAnim.isPlaying)
				{
					shieldChildAnim.Play();
				}
			}

			if(timer >= warningTime)
			{
				if(!isWarning)
				{
					StartCoroutine(flashShield);
					isWarning = true;
				}
			}

			if(timer >= maxShieldTime)
			{
				DeactivateShield(true);
			}
		}
		else
		{
			if(timer != 0f && gameObject.layer != playerLayerIndex)
			{
				timer += Time.deltaTime;

				// The timer is not reset on deactivation: with maxShieldTime 5, a shield cut at 2
				// s keeps the Shield layer about 3.25 s longer.
				if(timer >= maxShieldTime + 0.25f)
				{
					gameObject.layer = playerLayerIndex;
					timer = 0f;
				}
			}
		}
	}

	IEnumerator FlashShield()
	{
		while(true)
		{	
			shieldRenderer.enabled = shieldRenderer.enabled ? false : true;

			yield return flashWait;
		}
	}
}
