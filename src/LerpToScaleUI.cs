/*
 * Coroutine that moves an Image's scale to a uniform target, one step per frame, with a step rate
 * that rises toward 10 units per second.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LerpToScaleUI : MonoBehaviour
{
	private Image thisImage;
	private float lerpTime;
	private float speed;
	private float maxLerpTime = 0.75f;
	
	private void Awake()
	{
		thisImage = GetComponent<Image>();
	}

	public IEnumerator ScaleImage(float targetSize)
	{
		lerpTime = 0;
		speed = 0;
		Vector3 newScale = new Vector3(targetSize, targetSize, 1);
		
		while (thisImage.rectTransform.localScale.x != targetSize)
		{
			lerpTime += Time.deltaTime / maxLerpTime;
			speed = Mathf.Lerp(speed, 10, lerpTime);
			// MoveTowards never overshoots, so the x scale ends up exactly equal to targetSize,
			// and that ends the loop.
			thisImage.rectTransform.localScale = Vector3.MoveTowards(thisImage.rectTransform.localScale, newScale, speed * Time.deltaTime);
			
			yield return new WaitForEndOfFrame();
		}
	}
}
