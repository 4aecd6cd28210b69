/*
 * Dims the attached image to 20% alpha and turns off its EventTrigger once ads are off: at start
 * if the saved AdsOff value is 1, otherwise when the off_ads event fires.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CheckRemoveAds : MonoBehaviour 
{
	string adsSettings = "AdsOff";
	Image _image;
	EventTrigger _eventTrigger;
	
	void Start()
	{
		_image = GetComponent<Image>();
		_eventTrigger = GetComponent<EventTrigger>();

		if(PlayerPrefs.GetInt(adsSettings) == 1)
		{
			DeactivateButton(null);
		}

		else
		{
			EventManager.StartListening("off_ads", DeactivateButton);
		}
	}

	void DeactivateButton(object o)
	{
		_image.color = new Color(_image.color.r, _image.color.g, _image.color.b, 0.2f);
		_eventTrigger.enabled = false;
	}
}
