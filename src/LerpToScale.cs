/*
 * Toggles an object's scale between zero and one with a per-frame lerp that StartScaling begins,
 * and deactivates the object once it reaches zero.
 */
using UnityEngine;

public class LerpToScale : MonoBehaviour
{
	private Transform thisTransform;
	private float lerpTime;
	public float maxTime;
	public Vector3 targetSize;
	public bool canScale;
	
	
	private void Awake()
	{
		thisTransform = transform;
		targetSize = new Vector3(1, 1, 1);
	}
	
	public void StartScaling()
	{
		lerpTime = 0;
		canScale = true;
		
		if (thisTransform.localScale.x == 0)
			targetSize = new Vector3(1, 1, 1);
		else
			targetSize = new Vector3(0, 0, 0);
	}
	
	
	private void Update()
	{
		if (canScale)
		{
			// Lerp clamps t at 1, so after maxTime seconds the scale equals targetSize exactly,
			// which lets the exact zero check below succeed.
			lerpTime += Time.deltaTime / maxTime;
			thisTransform.localScale = Vector3.Lerp(thisTransform.localScale, targetSize, lerpTime);


            if (thisTransform.localScale.x == 0 && targetSize.x == 0)
			{
                gameObject.SetActive(false);
			}
        }
	}
}
