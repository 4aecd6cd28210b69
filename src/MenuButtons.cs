/*
 * Passes leaderboard button presses to the GooglePlayServices singleton.
 */
using UnityEngine;

public class MenuButtons : MonoBehaviour 
{

	public void OnLeaderboardBtnClick ()
	{
		GooglePlayServices.instance.ShowLeaderboards ();
	}
}
