/*
 * Updates the in-game HUD from game state and score events while enabled. waitingForStart moves
 * the sushi off-screen at y -1000 and empties its trail. gameOver flashes the strobe and plays the
 * sushi splash. inGame shows the pause button. The pause menu is visible only in the paused state.
 * Each score change updates the label and punches its scale.
 */
using UnityEngine;
using System.Collections;

public class ViewInGame : View
{
	public GameObject tapToStart;
	public UILabel scoreLabel;
	
	public GameObject buttonPause;
	
	public GameObject pauseMenu;
	
	public UISprite strobe;
	public UISprite sushi;
	public UISprite sushiTrail;
	
	void OnEnable()
	{
		GameManager.OnGameStateChange += OnGameStateChange;
		GameManager.OnScoreChange += OnScoreChange;
	}
	
	
	void OnDisable()
	{
		GameManager.OnGameStateChange -= OnGameStateChange;
		GameManager.OnScoreChange -= OnScoreChange;
	}
	
	public override void Hide()
	{
		base.Hide();
	}
	
	void OnGameStateChange(GameState newState)
	{
		if(newState == GameState.waitingForStart)
		{
			sushi.transform.localPosition = new Vector3(0, -1000f, 0);
			sushiTrail.fillAmount = 0;
			buttonPause.SetActive(false);
			tapToStart.SetActive(true);
		}
		else if (newState == GameState.gameOver)
		{
			buttonPause.SetActive(false);
			tapToStart.SetActive(false);
			Strobe();
			StartCoroutine(SushiSplash());
		}
		else if(newState == GameState.inGame)
		{
			buttonPause.SetActive(true);
			tapToStart.SetActive(false);
		}
		
		// This check sits outside the chain above, so every state change either shows or hides the
		// pause menu. The paused state itself leaves the pause button and tap-to-start as they
		// were.
		if(newState == GameState.paused)
		{
			pauseMenu.SetActive(true);
		}
		else
		{
			pauseMenu.SetActive(false);
		}
	}
	
	/// <summary>
	/// Timeline: the sushi grows from scale 0 to 1 between 0.08 and 0.16 s. The trail fills from
	/// 0.4 to 1.4 s. The sushi drops to y -1000 from 0.5 to 1.5 s. The coroutine does not wait for
	/// these tweens.
	/// </summary>
	IEnumerator SushiSplash()
	{
		sushi.transform.localPosition = Vector3.zero;
		sushi.transform.localScale = new Vector3(0f, 0f, 1f);
		sushiTrail.fillAmount = 0f;
		
		iTween.ScaleTo(sushi.gameObject, iTween.Hash(
			"x", 1f,
			"y", 1f,
			"time", 0.08f,
			"delay", 0.08f,
			"islocal", true,
			"easetype", iTween.EaseType.linear
			));
		iTween.MoveTo(sushi.gameObject, iTween.Hash(
			"y", -1000f,
			"time", 1f,
			"delay", 0.5f,
			"islocal", true,
			"easetype", iTween.EaseType.easeInExpo
		));
		
		// iTween calls the onupdate method by name on this gameObject, so UpdateSushiTrailFill
		// must keep that name and stay on this object.
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0,
			"to", 1f,
			"time", 1f,
			"delay", 0.4f,
			"onupdate", "UpdateSushiTrailFill",
			"easetype", iTween.EaseType.easeInExpo
		));
		
		yield return null;
	}
	
	void OnScoreChange(int newScore)
	{
		scoreLabel.text = newScore.ToString();
		
		iTween.PunchScale (scoreLabel.gameObject, iTween.Hash(
			"amount", new Vector3(0.3f, 0.3f, 0f),
			"time", 0.6f
		));
	}
	
	/// <summary>
	/// Fades the strobe alpha from 1 to 0 over 0.5 s through UpdateStrobeAlpha, which iTween looks
	/// up by name.
	/// </summary>
	void Strobe()
	{
		iTween.ValueTo (gameObject, iTween.Hash(
			"from", 1f,
			"to", 0,
			"time", 0.5f,
			"onupdate", "UpdateStrobeAlpha"
		));
	}
	
	void UpdateSushiTrailFill(float newValue)
	{
		sushiTrail.fillAmount = newValue;
	}
	
	void UpdateStrobeAlpha(float newValue)
	{
		strobe.alpha = newValue;
	}
}
