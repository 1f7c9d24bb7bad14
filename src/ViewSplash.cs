/*
 * Sets the splash screen's fixed layout in Awake, with the start button at x -140, invite hidden,
 * and high-score and rate shown. Successful sign-in enables the leaderboard and achievements
 * buttons. The subscription lasts from Awake to OnDestroy, so enabling or disabling the component
 * does not remove it.
 */
using UnityEngine;

public class ViewSplash : View
{
	public GameObject buttonStart;
	public GameObject buttonHiScore;
	public GameObject buttonRate;
	public GameObject buttonInvite;
	public UISprite advert;
	
	public UIButton buttonLeaderboard;
	public UIButton buttonAchievements;
	
	void Awake()
	{
		buttonStart.transform.localPosition = new Vector3(-140f, buttonStart.transform.localPosition.y, buttonStart.transform.localPosition.z);
		buttonInvite.SetActive(false);
		buttonHiScore.SetActive(true);
		buttonRate.SetActive(true);
		advert.spriteName = Const.flyingBirdAdAndroidSpriteName;
		
		GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;	
	}

	void OnDestroy()
	{
		GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;
	}
	
	private void authenticationSucceededEvent(string param)
	{
		Debug.Log ("authenticationSucceededEvent: " + param);
		
		OnAuth();
	}
	
	void OnAuth()
	{
		buttonLeaderboard.isEnabled = true;
		buttonAchievements.isEnabled = true;
	}
}
