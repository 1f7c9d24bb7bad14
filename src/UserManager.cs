/*
 * Handles player-facing services on Android. It loads the saved highscore, sets up ads and Play
 * Games sign-in at start, submits highscores, and asks for reviews. Its Facebook and Twitter
 * coroutines wait for login before posting the score. The Twitter callbacks close the progress
 * dialog and show the outcome, a Game Center score load overwrites the in-memory highscore, and
 * Escape quits the app.
 */
using UnityEngine;
using System.Collections;

public class UserManager : MonoBehaviour {

    public Texture2D shareImage;
    private int _highscore = 0;
    public int highscore {
        get {
            return _highscore;
        } set {
            _highscore = value;
        }
    }

    private void Awake()
    {
        // PlayerPrefs returns 0 when no highscore key exists, so a first launch starts at 0.
        highscore = PlayerPrefs.GetInt("highscore");
    }

    private void OnHideUnity(bool isGameShown)
    {
        // Setting Time.timeScale to 0 freezes all time-scaled motion and physics; setting it back
        // to 1 resumes them.
        if (!isGameShown)
        {
            // pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // start the game back up - we're getting focus again
            Time.timeScale = 1;
        }
    }

    private void OnEnable()
    {

        // Listen to all impression events
        TwitterManager.loginFailedEvent += loginFailed;

        // Listen to both request success and fail events
        TwitterManager.requestDidFinishEvent += requestDidFinishEvent;
        TwitterManager.requestDidFailEvent += requestDidFailEvent;
        GameCenterManager.scoreLoadedEvent += ScoreLoaded;

    }

    /// <summary>
    /// Mirrors every subscription made in OnEnable, so a disabled manager receives no callbacks;
    /// any handler added there must also be removed here.
    /// </summary>
    private void OnDisable()
    {

        // Remove all event handlers
        TwitterManager.loginFailedEvent -= loginFailed;


        TwitterManager.requestDidFinishEvent -= requestDidFinishEvent;
        TwitterManager.requestDidFailEvent -= requestDidFailEvent;
        GameCenterManager.scoreLoadedEvent -= ScoreLoaded;

    }



    private void Start ()
    {
        // Lowers the thread priority used for background asset loading.
        Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;
        
		AdMobAndroid.init( "ADMOB_PUBLISHER_ID" );
		// Test devices are registered before the banner is created.
		AdMobAndroid.setTestDevices( new string[]{"TEST_DEVICE_ID_1", "TEST_DEVICE_ID_2"} );
        AdMobAndroid.createBanner( AdMobAndroidAd.smartBanner, AdMobAdPlacement.TopCenter );
        // Starts Play Games sign-in only when no one is signed in yet.
        if (!PlayGameServices.isSignedIn())
        {
            PlayGameServices.authenticate();
        }
        
	}

    public void SubmitHighscore(int score)
    {
        // Saves the score locally first, then sends it to the leaderboard as a 64-bit value; the
        // in-memory highscore is updated last.
        PlayerPrefs.SetInt("highscore", score);
        PlayGameServices.submitScore("LEADERBOARD_ID", System.Convert.ToInt64(score));
        highscore = score;

        

    }

    public void Rate()
    {
        Debug.Log("Rate");
        EtceteraAndroid.askForReviewNow("Help Clumsy The Fish", "Please rate us and tell the world!", false);
    }

    public void ShowLeaderboard()
    {
        PlayGameServices.showLeaderboard("LEADERBOARD_ID", GPGLeaderboardTimeScope.AllTime);
    }

    

    public void ShowAchievements()
    {
        PlayGameServices.showAchievements();
    }

    public void AskForScore()
    {
        // The result arrives later, through ScoreLoaded.
        GameCenterManager.getScore("clumsyFishHighscore");
    }

    void ScoreLoaded(CEvent e)
    {

        LeaderBoardScoreData score = e.data as LeaderBoardScoreData;

        // Overwrites the local highscore with the loaded value, whether it is higher or lower;
        // PlayerPrefs is not updated.
        highscore = score.GetIntScore();
        Debug.Log("Score Loaded: " + score.GetIntScore());

    }


    public void ShareScore()
    {

        // Calls the host page's JavaScript function fbPost with the current score, which only has
        // an effect when the game runs inside a web player.
        Application.ExternalCall("fbPost", GameManager.score);

    }

    /// <summary>
    /// Runs as a coroutine. Without a valid session, it initialises the Facebook plugin, waits one
    /// frame, and requests publish permission. It then checks every frame until the session is
    /// valid before opening the feed dialog.
    /// </summary>
    public IEnumerator ShareScoreOnFacebook()
    {
        Debug.Log("Trying facebook post");
        //share on facebook!
        if (!FacebookAndroid.isSessionValid())
        {
            FacebookAndroid.init(true);

            // It needs a one frame break for the login to work after init!
            yield return new WaitForEndOfFrame();
            FacebookAndroid.loginWithPublishPermissions(new string[] { "publish_stream" });
        }

        while (!FacebookAndroid.isSessionValid())
        {
            yield return new WaitForEndOfFrame();
        }

        // The description is built from GameManager.score at the moment of posting, not at game
        // over.
        var parameters = new System.Collections.Generic.Dictionary<string, string>();
        parameters.Add("app_id", "FACEBOOK_APP_ID");
        parameters.Add("link", "http://download.example/clumsyfish");
        parameters.Add("name", "Flappy, the Clumsy Fish is here!");
        parameters.Add("picture", "http://media.example/clumsy/Clumsy_Fish_Social_Media_1024x427.jpg");
        parameters.Add("caption", "Download Flappy, The Clumsy Fish");
        parameters.Add("description", "WOW, I just scored " + GameManager.score + " on #flapflap #ClumsyFish");

        FacebookAndroid.showDialog("stream.publish", parameters);

        yield return null;
    }

    /// <summary>
    /// Logs in if needed (init, a 2-second pause, the login dialog, then a check every frame),
    /// captures a screenshot, and waits 4 seconds. It then loads the image back through WWW and
    /// posts the status with the image bytes, swapping the progress dialog at each stage and
    /// closing it if the load fails.
    /// </summary>
    public IEnumerator ShareOnTwitter()
    {
        Debug.Log("Share on twitter, loggendIn: " + TwitterAndroid.isLoggedIn());
        EtceteraAndroid.showProgressDialog("Share on twitter", "Logging to twitter");
        //share on twitter!
        if (!TwitterAndroid.isLoggedIn())
        {
            TwitterAndroid.init("TWITTER_CONSUMER_KEY", "TWITTER_CONSUMER_SECRET");

            yield return new WaitForSeconds(2f);
            TwitterAndroid.showLoginDialog();

            while (!TwitterAndroid.isLoggedIn())
            {
                yield return new WaitForEndOfFrame();
            }
        }
        EtceteraAndroid.hideProgressDialog();
        EtceteraAndroid.showProgressDialog("Share on twitter", "Capturing Screengrab");
        // The screenshot file is written after this call returns, not during it; the fixed
        // 4-second wait that follows is what gives it time to appear before it is read.
        Application.CaptureScreenshot("/clumsy.png");
        yield return new WaitForSeconds(4f);
        string path = Application.persistentDataPath + "/clumsy.png";
        WWW localFile = new WWW("file://" + path);
        // Yielding the WWW suspends the coroutine until the load finishes; error is null on
        // success.
        yield return localFile;
        if (localFile.error == null)
            Debug.Log("Loaded file successfully");
        else
        {
            EtceteraAndroid.hideProgressDialog();
            Debug.Log("Open file error: " + localFile.error);
            yield break; // stop the coroutine here
        }
        EtceteraAndroid.hideProgressDialog();
        EtceteraAndroid.showProgressDialog("Share on twitter", "Posting on your twitter");



        TwitterAndroid.postStatusUpdate("I scored " + GameManager.score + " on Clumsy Fish. You'll never beat it #Flapflap #ClumsyFish http://download.example/clumsyfish" , localFile.bytes);
        yield return null;
    }

    /// <summary>
    /// Each Twitter failure path closes the progress dialog left open by ShareOnTwitter before
    /// showing the alert.
    /// </summary>
    void loginFailed(string error)
    {
        Debug.Log("Twitter login failed: " + error);
        EtceteraAndroid.hideProgressDialog();
        EtceteraAndroid.showAlert("Tweet Error", "error", "OK");
    }

    void requestDidFailEvent(string error)
    {
        Debug.Log("requestDidFailEvent: " + error);
        EtceteraAndroid.hideProgressDialog();
        EtceteraAndroid.showAlert("Tweet Error", "error", "OK");
    }

    /// <summary>
    /// Closes the progress dialog on every completion, but thanks the user only when a result
    /// object came back.
    /// </summary>
    void requestDidFinishEvent(object result)
    {
        EtceteraAndroid.hideProgressDialog();
        if (result != null) { 
            EtceteraAndroid.showAlert("Thanks for sharing!", string.Empty, "OK");
            Debug.Log("requestDidFinishEvent");
        }
    }

    void Update()
    {
        // On Android the back button arrives as Escape, so pressing back quits the app from any
        // screen.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    public void HideBanner()
    {
        // Passing true hides the banner; ShowBanner passes false to show it again.
        AdMobAndroid.hideBanner(true);
    }

    public void ShowBanner()
    {
        AdMobAndroid.hideBanner(false);
    }

    

}
