/*
 * Toggles an Image between two sprites; any sprite other than redSprite, including the starting
 * one, switches to red.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchSprite : MonoBehaviour
{
    private Image thisImage;
	public Sprite redSprite;
	public Sprite blueSprite;
	
	private void Awake()
	{
		thisImage = GetComponent<Image>();
	}
	
	public void Switch()
	{
		if (thisImage.sprite == redSprite)
			thisImage.sprite = blueSprite;
		else
			thisImage.sprite = redSprite;
	}
}
