/*
 * Shows one screen at a time by showing a view, centring the GUI camera on it and hiding the
 * previous one. Awake hides the in-game, game-over and chest views, and Start shows the splash
 * view after 5 seconds. A game-over state change switches to the game-over view after a delay. The
 * ad callbacks only log and set a flag.
 */
using UnityEngine;
using System.Collections;

public class ViewController : MonoBehaviour
{
	public Camera guiCamera;
	public ViewSplash viewSplash;
	public ViewChest viewChest;
	public ViewInGame viewInGame;
	public ViewGameOver viewGameOver;
	
	private View _currentView;
	public View currentView
	{
		get
		{
			return _currentView;
		}
		
		set
		{
			_currentView = value;
		}
	}

	void OnEnable ()
	{
		GameManager.OnGameStateChange += OnGameStateChange;
		AdMobAndroidManager.failedToReceiveAdEvent += failedToReceiveAdEvent;
		AdMobAndroidManager.receivedAdEvent += receivedAdEvent;
	}
	
	void OnDisable ()
	{
		GameManager.OnGameStateChange -= OnGameStateChange;
		AdMobAndroidManager.failedToReceiveAdEvent -= failedToReceiveAdEvent;
		AdMobAndroidManager.receivedAdEvent -= receivedAdEvent;
	}
	
	void Awake ()
	{
		viewInGame.Hide();
		viewGameOver.Hide();
		viewChest.Hide();
	}
	
	/// <summary>
	/// Runs as a coroutine, so the splash view appears 5 seconds after the scene starts rather than
	/// at once.
	/// </summary>
	IEnumerator Start ()
	{
		yield return new WaitForSeconds(5f);
		ToSplash();
		yield return null;
	}
	
	void OnGameStateChange(GameState newState)
	{
		if(newState == GameState.gameOver)
		{
			StartCoroutine(ToGameOver());
		}
	}
	
	/// <summary>
	/// The new view is shown before the old one is hidden, and the camera takes the view's x and y
	/// with z set to 0. On the first call currentView is null, so nothing is hidden.
	/// </summary>
	void ChangeView(View view)
	{
		view.Show();
		guiCamera.transform.position = new Vector3(view.transform.position.x, view.transform.position.y);
		
		if(currentView != null)
		{
			currentView.Hide();
		}
		
		currentView = view;
	}
	
	public void ToSplash()
	{
		ChangeView(viewSplash);
	}
	
	public void ToChest()
	{
		ChangeView(viewChest);
	}
	
	public void ToInGame()
	{
		ChangeView(viewInGame);
	}
	
	public IEnumerator ToGameOver()
	{
		yield return new WaitForSeconds(1.8f);
		ChangeView(viewGameOver);
	}
	
	/// <summary>
	/// addRequestDone becomes true on either ad outcome, so it marks the request as finished
	/// whether or not an ad arrived.
	/// </summary>
	private void failedToReceiveAdEvent( string error )
  {
    Debug.Log( "failedToReceiveAdEvent: " + error );
	addRequestDone = true;
  }


  private void receivedAdEvent()
  {
    Debug.Log( "receivedAdEvent" );
	addRequestDone = true;
  }
	
	public bool addRequestDone = false;
}
