/*
 * Drives the game-over screen. Hide parks the top panel at y 800 and scales the buttons to zero,
 * which is the state AnimateIn tweens from, so Hide must run before Show. Show resets the loot
 * icon and starts AnimateIn. AnimateIn slides the panel down, pops the buttons in one after
 * another, starts the score count-up and, 0.3 seconds later, presents each collected loot. The
 * count-up and the loot presentation run as separate coroutines, so they overlap. Each presented
 * loot plays particles and sound and unlocks its achievement.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ViewGameOver : View
{
	public UserManager userManager;
	public Chest chest;
	public AchievementsManager achievementsManager;
	public UILabel scoreLabel;
	public UILabel highscoreLabel;
	public UISprite newHighscore;
	public UISprite loot;
	public string noLootSpriteName;
	public ParticleSystem particles;
	public List<string> lootSpriteNames = new List<string>(); 
	
	public GameObject buttonRestart;
	public GameObject buttonRate;
	public GameObject buttonInvite;
	public GameObject buttonMenu;
	public GameObject buttonShare;
	public GameObject buttonShareTwitter;
	public GameObject buttonShareFacebook;
    public GameObject topPanel;
	
	public UISprite advert;

	/// <summary>
	/// Fixed layout: the share and invite buttons are hidden, and the menu button is moved to (140,
	/// -179).
	/// </summary>
	void Awake()
	{
		buttonShare.SetActive(false);
		buttonRate.SetActive(true);
		buttonInvite.SetActive(false);
		buttonMenu.transform.localPosition = new Vector3(140f, -179f, buttonMenu.transform.localPosition.z);

		buttonShareTwitter.SetActive(true);
		buttonShareFacebook.SetActive(true);
		advert.spriteName = Const.flyingBirdAdAndroidSpriteName;
	}
	
	void Start()
	{
		// The badge stays hidden until AnimateScore decides whether this score is a new highscore.
		newHighscore.alpha = 0;
	}
	
	public override void Show()
	{
		base.Show();
		loot.spriteName = noLootSpriteName;
		loot.MakePixelPerfect();
		StartCoroutine(AnimateIn());
	}
	
	public override void Hide()
	{
		base.Hide();
		topPanel.transform.localPosition = new Vector3(topPanel.transform.localPosition.x, 800f, topPanel.transform.localPosition.z);
		buttonRestart.transform.localScale = new Vector3(0f, 0f, 1f);
		buttonMenu.transform.localScale = new Vector3(0f, 0f, 1f);
		buttonShare.transform.localScale = new Vector3(0f, 0f, 1f);
		buttonShareFacebook.transform.localScale = new Vector3(0f, 0f, 1f);
		buttonShareTwitter.transform.localScale = new Vector3(0f, 0f, 1f);
	}
	
	IEnumerator AnimateIn()
	{
		// Button delays step by 0.1 s (restart 0, menu 0.1, Facebook 0.2, Twitter 0.3), so each
		// 0.25 s pop-in overlaps the next. buttonShare is scaled to zero in Hide but never tweened
		// back.
		iTween.MoveTo(topPanel, iTween.Hash(
			"y", 0,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeOutExpo,
			"islocal", true
		));
		iTween.ScaleTo(buttonRestart, iTween.Hash(
			"x", 1f,
			"y", 1f,
			"time", 0.25f,
			"delay", 0,
			"easetype", iTween.EaseType.easeInOutExpo,
			"islocal", true
		));
		iTween.ScaleTo(buttonMenu, iTween.Hash(
			"x", 1f,
			"y", 1f,
			"time", 0.25f,
			"delay", 0.1f,
			"easetype", iTween.EaseType.easeInOutExpo,
			"islocal", true
		));
		iTween.ScaleTo(buttonShareFacebook, iTween.Hash( 
			"x", 1f,
			"y", 1f,
			"time", 0.25f,
			"delay", 0.2f,
			"easetype", iTween.EaseType.easeInOutExpo,
			"islocal", true
		));
		iTween.ScaleTo(buttonShareTwitter, iTween.Hash(
			"x", 1f,
			"y", 1f,
			"time", 0.25f,
			"delay", 0.3f,
			"easetype", iTween.EaseType.easeInOutExpo,
			"islocal", true
		));
		
		StartCoroutine(AnimateScore(GameManager.score));
		
		yield return new WaitForSeconds(0.3f);
		
		StartCoroutine(PresentLoots(chest.GetCollectedLootIndexes()));
		
		yield return null;
	}
	
	/// <summary>
	/// Counts the label up one point every 0.04 s, so a score of 50 takes about 2 seconds. The
	/// highscore label first shows the stored PlayerPrefs value, which is 0 if none is saved.
	/// </summary>
	IEnumerator AnimateScore(int score)
	{
		scoreLabel.text = "0";
		highscoreLabel.text = PlayerPrefs.GetInt("highscore").ToString();
		
		for (int i = 0; i < score; i++)
		{
			scoreLabel.text = (i+1).ToString();
			yield return new WaitForSeconds(0.04f);
		}
		
		// The comparison uses >=, so tying the highscore also shows the badge. For example, score
		// 12 against highscore 12 shows it, and a score of 0 with highscore 0 skips the loop and
		// still shows it.
		if(score >= userManager.highscore)
		{
			newHighscore.alpha = 1f;
			highscoreLabel.text = score.ToString();
		}
		else
		{
			newHighscore.alpha = 0f;
		}
		
		
		yield return null;
	}
	
	/// <summary>
	/// An empty list shows the no-loot sprite. Otherwise each loot is shown for 1 second, and the
	/// last one stays on screen.
	/// </summary>
	IEnumerator PresentLoots(List<int> lootsIndexes)
	{
		if(lootsIndexes.Count == 0)
		{
			loot.spriteName = noLootSpriteName;
			loot.MakePixelPerfect();
		}
		else
		{
			foreach (int lootIndex in lootsIndexes)
			{
				PresentLoot(lootIndex);
				yield return new WaitForSeconds(1f);
			}
		}
		
		yield return null;
	}
	
	/// <summary>
	/// The index must lie within lootSpriteNames, or the list lookup throws. audio is this
	/// GameObject's AudioSource.
	/// </summary>
	void PresentLoot(int index)
	{
		particles.Play();
		audio.Play ();
		
		loot.spriteName = lootSpriteNames[index];
		loot.MakePixelPerfect();
		
		achievementsManager.UnlockLootAchievement(index);
	}
}
