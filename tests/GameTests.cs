using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Each test is a new launch of the scene that the example builds, in a fresh data folder, driven with the
/// example's input lines; what the stand-ins say is read from the log.
public class GameTests : IDisposable
{
    /// <summary>
    /// Collects everything written to the console during one test. Count reads it, and it is never
    /// cleared, so counts cover every launch the test makes.
    /// </summary>
    readonly StringWriter log = new StringWriter();
    /// <summary>
    /// Holds the console writer in place before the redirect, so Dispose can put it back for the
    /// next test.
    /// </summary>
    readonly TextWriter console = Console.Out;

    public GameTests()
    {
        // A new GUID folder gives each test empty preferences. PlayerPrefs reloads whenever its
        // file path changes, so values saved by a previous test cannot leak in.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        // The redirect must come before Host.Build, or messages logged while building would miss
        // the log.
        Console.SetOut(log);
        Host.Build();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        // Deletes the folder only if something created it. Tests that saved nothing leave no
        // folder behind.
        if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
    }

    static void Do(params string[] lines)
    {
        foreach (var line in lines) Host.Do(line);
    }

    static T Get<T>(string name) where T : class
    {
        return Engine.Find(name).GetComponent<T>();
    }

    int Count(string text)
    {
        // Counts lines, not occurrences, and matches substrings. "Twitter post" therefore matches
        // any line containing it, and an absent text gives 0.
        return log.ToString().Split('\n').Count(l => l.Contains(text));
    }

    static GameManager Game { get { return Get<GameManager>("GameManager"); } }
    static Rigidbody2D Fish { get { return Get<Rigidbody2D>("Player"); } }

    static void Play()
    {
        // The splash appears between 4.9 and 5.1 seconds (see the first test), so waiting 5.1
        // comes before the start click. The tap then moves the game from waitingForStart to
        // inGame.
        Do("wait 5.1", "click buttonStart", "tap");
    }

    [Fact]
    public void LaunchHidesTheViewsShowsTheSplashAfterFiveSecondsSignsInAndSignsUpOnTheFirstLaunchOnly()
    {
        // Saved before the second Host.Build so that launch reads it. The constructor's build came
        // before the value existed.
        PlayerPrefs.SetInt("highscore", 7);
        Host.Build();
        Assert.Equal(new[] { 0f, 0f, 0f }, new[] { "InGame", "GameOver", "Chest" }.Select(v => Get<UIPanel>(v).alpha));
        Assert.Equal(7, Get<UserManager>("GameManager").highscore);
        Assert.Equal(-140f, Engine.Find("buttonStart").transform.localPosition.x);
        Assert.False(Engine.Find("Splash/buttonInvite").activeSelf);
        Do("wait 4.9");
        Assert.Equal(GameState.inMenu, Game.gameState);
        Assert.False(Get<ViewSplash>("Splash").isVisible);
        Do("wait 0.2");
        Assert.True(Get<ViewSplash>("Splash").isVisible);
        Assert.Equal(1f, Get<UIPanel>("Splash").alpha);
        Assert.Equal(1000f, Engine.Find("GUI Camera").transform.position.x);
        Assert.True(Get<UIButton>("buttonLeaderboard").isEnabled && Get<UIButton>("buttonAchievements").isEnabled);
        Assert.True(Get<ViewController>("ViewController").addRequestDone);
        Assert.Equal(1, Count("AdMob banner: smartBanner"));
        // The log spans both launches. A count of exactly one signup shows that the second launch,
        // which already has a saved name, does not sign up again.
        Host.Build();
        Do("wait 0.1");
        Assert.Equal(1, Count("Parse: signed up"));
    }

    [Fact]
    public void AFailedSignupSavesNoNameAndTheNextLaunchSignsUpAgain()
    {
        // Offline only for the first frame, then reset so the relaunch below and later tests can
        // reach the service.
        Parse.ParseUser.offline = true;
        Do("wait 0.1");
        Parse.ParseUser.offline = false;
        Assert.Equal(1, Count("RRT signup failed"));
        Assert.False(PlayerPrefs.HasKey("rrtUsername"));
        Host.Build();
        Do("wait 0.1");
        Assert.Equal(1, Count("Parse: signed up"));
        Assert.True(PlayerPrefs.HasKey("rrtUsername"));
    }

    [Fact]
    public void RRTManagerSaysWhichParseSettingIsMissing()
    {
        new GameObject("alone").AddComponent<RRT.RRTManager>();
        var unset = new GameObject("unset");
        // The object stays inactive while both components are added, then is activated. The three
        // counts each expect one message per missing setting.
        unset.SetActive(false);
        unset.AddComponent<Parse.ParseInitializeBehaviour>();
        unset.AddComponent<RRT.RRTManager>();
        unset.SetActive(true);
        Assert.Equal(1, Count("Parse Initializator Missing"));
        Assert.Equal(1, Count("Application ID is missing"));
        Assert.Equal(1, Count("Dotnet Jey is missing"));
    }

    [Fact]
    public void StartWaitsForATapInTheInGameViewWithTheFishDressedThenTheFishFlies()
    {
        // The saved best index 4 is expected to dress the fish in clownBody, as
        // TheFishWearsTheSuitOfItsBestLoot also maps 3 and 6.
        PlayerPrefs.SetInt(Const.bestCollectableIndex, 4);
        Do("wait 0.5", "click buttonStart");
        Assert.Equal(GameState.waitingForStart, Game.gameState);
        Assert.True(Get<ViewInGame>("InGame").isVisible);
        Assert.True(Engine.Find("tapToStart").activeSelf);
        Assert.Equal("clownBody", Get<FishUI>("Fish").body.sprite.name);
        Assert.Equal(0f, Engine.Find("Driver").transform.position.x);
        Assert.Equal(0, GameManager.score);
        Do("tap");
        Assert.Equal(GameState.inGame, Game.gameState);
        Assert.True(Engine.Find("buttonPause").activeSelf);
        Assert.True(Fish.velocity.y > 5f);
    }

    [Fact]
    public void ATapFlapsOnlyWhileTheFishIsLowEnoughAndTheFishTilts()
    {
        Play();
        Assert.Equal(5.3f * 5f, Engine.Find("Fish").transform.localEulerAngles.z, 3);
        Assert.True(Get<AudioSource>("Player").isPlaying && Get<ParticleSystem>("Player").isPlaying);
        var player = Engine.Find("Player").transform;
        // At y = 2 with zero velocity, a tap must leave the fish falling (negative velocity). At y
        // = 1.8 the same tap must flap it upward past 5.
        player.localPosition = new Vector3(-1f, 2f, 0f);
        Fish.velocity = Vector2.zero;
        Do("tap");
        Assert.True(Fish.velocity.y < 0f);
        player.localPosition = new Vector3(-1f, 1.8f, 0f);
        Do("tap");
        Assert.True(Fish.velocity.y > 5f);
    }

    [Fact]
    public void TheDriverScrollsAndBackgroundsAndGroundCloneWhenVisibleAndGoWhenInvisible()
    {
        Do("wait 1");
        Assert.Equal(1.6f, Engine.Find("Driver").transform.position.x, 1);
        var background = Engine.Find("Background/background").transform;
        Assert.True(background.position.x < 0f);
        // Each visibility message is sent twice. The counts then show how many clones exist
        // afterwards: two under Background and three under Level.
        Do("send Background/background OnBecameVisible", "send Background/background OnBecameVisible");
        var backgrounds = Engine.Find("Background").transform.Cast<Transform>().ToList();
        Assert.Equal(2, backgrounds.Count);
        Assert.Equal(128f, backgrounds[1].position.x - background.position.x, 3);
        Do("send Level/ground OnBecameVisible", "send Level/ground OnBecameVisible");
        Assert.Equal(3, Engine.Find("Level").transform.Cast<Transform>().Count());
        // Making the original invisible must leave exactly one background child.
        Do("send Background/background OnBecameInvisible");
        Assert.Single(Engine.Find("Background").transform.Cast<Transform>());
    }

    [Fact]
    public void MinesSpawnAheadOfTheDriverPipesDensityApartAndTheSecondCarriesTheFirstLoot()
    {
        Play();
        Do("wait 3.5");
        var level = Get<Level>("Level");
        Assert.Equal(2, level.mines.Count);
        // The two mines are expected to sit pipesDensity apart along x, to one decimal place. The
        // second one must lie 5.3 to 5.7 units ahead of the Driver.
        Assert.Equal(level.pipesDensity, level.mines[1].transform.position.x - level.mines[0].transform.position.x, 1);
        Assert.InRange(level.mines[1].transform.position.x - Engine.Find("Driver").transform.position.x, 5.3f, 5.7f);
        Assert.InRange(level.mines[0].transform.position.y, level.minHeight, level.maxHeight);
        Assert.False(level.mines[0].collectable.gameObject.activeSelf);
        var loot = level.mines[1].collectable;
        Assert.True(loot.gameObject.activeSelf && loot.renderer.enabled && loot.collider2D.enabled);
        Assert.Equal(0, loot.index);
        Assert.Equal("boot", loot.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void AMineGetsNoLootThatTheSavedBestAlreadyHas()
    {
        // With 0 saved as the best, the boot (index 0) is already owned, so the second mine's loot
        // stays inactive.
        PlayerPrefs.SetInt(Const.bestCollectableIndex, 0);
        Play();
        Do("wait 3.5");
        Assert.False(Get<Level>("Level").mines[1].collectable.gameObject.activeSelf);
    }

    [Fact]
    public void LeavingAMineScoresInGameOnlyWithAPopAndAPunchedLabel()
    {
        Play();
        Do("wait 1.7", "send pipe OnTriggerExit2D Player");
        Assert.Equal(1, GameManager.score);
        Assert.True(Get<AudioSource>("GameManager").isPlaying);
        var label = Engine.Find("InGame/scoreLabel");
        Assert.Equal("1", label.GetComponent<UILabel>().text);
        Assert.NotEqual(1f, label.transform.localScale.x);
        Do("wait 0.7");
        Assert.Equal(Vector3.one, label.transform.localScale);
        // While paused, leaving a pipe must not add to the score, so it stays at 1.
        Do("click buttonPause", "send pipe OnTriggerExit2D Player");
        Assert.Equal(1, GameManager.score);
    }

    [Fact]
    public void TheFishCollectsALootAndSavesItAsTheBest()
    {
        Play();
        Do("wait 3.5");
        var loot = Get<Level>("Level").mines[1].collectable;
        // Only the Player collects. A Destroyer entering must leave the loot visible.
        Do("send Collectable OnTriggerEnter2D Destroyer");
        Assert.True(loot.renderer.enabled);
        Do("send Collectable OnTriggerEnter2D Player");
        Assert.False(loot.renderer.enabled || loot.collider2D.enabled);
        Assert.True(loot.particles.isPlaying && loot.audio.isPlaying);
        // The default -1 makes the check fail if nothing was saved, rather than matching a default
        // 0.
        Assert.Equal(0, PlayerPrefs.GetInt(Const.bestCollectableIndex, -1));
    }

    [Fact]
    public void PauseFreezesTheFishResumeRestoresItAndHomeGoesToTheMenu()
    {
        Play();
        Do("wait 0.2");
        var velocity = Fish.velocity.y;
        Do("click buttonPause");
        Assert.Equal(GameState.paused, Game.gameState);
        Assert.True(Engine.Find("pauseMenu").activeSelf);
        var y = Engine.Find("Player").transform.position.y;
        Do("wait 1");
        // Position must not change while paused, even over a full second of waiting.
        Assert.Equal(y, Engine.Find("Player").transform.position.y);
        Do("click buttonResume");
        Assert.Equal(GameState.inGame, Game.gameState);
        Assert.False(Engine.Find("pauseMenu").activeSelf);
        Assert.Equal(1f, Fish.gravityScale);
        // After resume, the saved velocity is expected back less 9.81 / 45, within three decimal
        // places, with gravityScale restored to 1.
        Assert.Equal(velocity - 9.81f / 45f, Fish.velocity.y, 3);
        Do("click buttonPause", "click buttonHome");
        Assert.Equal(GameState.inMenu, Game.gameState);
        Assert.True(Get<ViewSplash>("Splash").isVisible);
    }

    [Fact]
    public void GameOverSavesTheHighscoreAndSlidesInTheGameOverViewWithTheLoot()
    {
        Play();
        Do("wait 3.5", "send Collectable OnTriggerEnter2D Player");
        // Set directly after collecting, so the crash records 3 as both score and highscore.
        GameManager.score = 3;
        Do("send Player OnCollisionEnter2D Level/ground");
        Assert.Equal(GameState.gameOver, Game.gameState);
        Assert.True(Get<Player>("Player").soundPunch.isPlaying);
        Assert.Equal(3, PlayerPrefs.GetInt("highscore"));
        Assert.Equal(1, Count("score 3 submitted to LEADERBOARD_ID"));
        Assert.Equal(2, Count("AdMob banner hidden: False"));
        Do("wait 0.5");
        Assert.Equal(0f, Get<UISprite>("strobe").alpha);
        Do("wait 1");
        Assert.Equal(1f, Get<UISprite>("sushiTrail").fillAmount);
        Assert.False(Get<ViewGameOver>("GameOver").isVisible);
        Do("wait 1.2");
        Assert.True(Get<ViewGameOver>("GameOver").isVisible);
        Assert.Equal(0f, Engine.Find("topPanel").transform.localPosition.y);
        foreach (var button in new[] { "buttonRestart", "buttonMenu", "buttonShareFacebook", "buttonShareTwitter" })
            Assert.Equal(new Vector3(1f, 1f, 1f), Engine.Find(button).transform.localScale);
        Assert.Equal("3", Get<UILabel>("GameOver/scoreLabel").text);
        Assert.Equal("3", Get<UILabel>("highscoreLabel").text);
        Assert.Equal(1f, Get<UISprite>("newHighscore").alpha);
        Assert.Equal("boot", Get<UISprite>("loot").spriteName);
        Assert.Equal(1, Count("achievement unlocked ACHIEVEMENT_ID_1"));
    }

    [Fact]
    public void GameOverAsksForAReviewOnlyWhenTheScoreCrossesAThresholdTheHighscoreHadNot()
    {
        Play();
        GameManager.score = 55;
        Get<UserManager>("GameManager").highscore = 30;
        // The first round moves the score from a highscore of 30 to 55 and prompts once. After the
        // restart, 40 is below the saved 55, so the count stays at 1 and the highscore is
        // unchanged.
        Do("send Player OnCollisionEnter2D Level/ground", "click GameOver/buttonRestart", "tap");
        Assert.Equal(1, Count("Review prompt"));
        GameManager.score = 40;
        Do("send Player OnCollisionEnter2D Level/ground");
        Assert.Equal(1, Count("Review prompt"));
        Assert.Equal(55, PlayerPrefs.GetInt("highscore"));
    }

    [Fact]
    public void TheGameOverViewRestartsOrGoesBackToTheMenu()
    {
        Play();
        // Waiting 2.5 seconds lets the game-over view finish sliding in (visible after about 2.7 s
        // in the test above) before its buttons are clicked.
        Do("send Player OnCollisionEnter2D Level/ground", "wait 2.5", "click GameOver/buttonRestart");
        Assert.Equal(GameState.waitingForStart, Game.gameState);
        Assert.True(Get<ViewInGame>("InGame").isVisible);
        Assert.Equal(0f, Get<UIPanel>("GameOver").alpha);
        Do("tap", "send Player OnCollisionEnter2D Level/ground", "wait 2.5", "click buttonMenu");
        Assert.Equal(GameState.inMenu, Game.gameState);
        Assert.True(Get<ViewSplash>("Splash").isVisible);
        Assert.Equal(800f, Engine.Find("topPanel").transform.localPosition.y);
    }

    [Fact]
    public void TheChestUnlocksTheCellsCollectedSinceItLastShowed()
    {
        Do("wait 0.1");
        // Set after the first frame, so the chest sees cells 0 and 1 as newly collected. Cell 0
        // opens at once, and cell 1 opens 0.3 s later.
        PlayerPrefs.SetInt(Const.bestCollectableIndex, 1);
        Do("click buttonChest");
        var cells = Get<ViewChest>("Chest").cells;
        Assert.True(cells[0].particles.isPlaying && !cells[0].lockedState.activeSelf);
        Assert.True(cells[1].lockedState.activeSelf);
        Do("wait 0.3");
        Assert.True(cells[1].audio.isPlaying && !cells[1].lockedState.activeSelf);
        Assert.True(cells[2].lockedState.activeSelf);
        Do("wait 0.4");
        // Cleared by hand to show that the second visit replays effects only for cell 2, the one
        // new since the chest last showed.
        cells[0].particles.isPlaying = false;
        PlayerPrefs.SetInt(Const.bestCollectableIndex, 2);
        Do("click buttonBack", "click buttonChest");
        Assert.False(cells[0].particles.isPlaying || cells[0].lockedState.activeSelf);
        Assert.True(cells[2].particles.isPlaying);
    }

    [Fact]
    public void TheChestListsTheLootsCollectedSinceTheRoundStarted()
    {
        Do("wait 0.1", "click buttonStart");
        // The best is 1 when the round starts with the tap, then rises to 3. The loots collected
        // since the start are therefore 2 and 3.
        PlayerPrefs.SetInt(Const.bestCollectableIndex, 1);
        Do("tap");
        PlayerPrefs.SetInt(Const.bestCollectableIndex, 3);
        Assert.Equal(new[] { 2, 3 }, Get<Chest>("GameOver").GetCollectedLootIndexes());
    }

    [Fact]
    public void CollectablesAreLookedUpByTheirSpawnPlace()
    {
        var collectables = Get<CollectablesManager>("GameManager");
        // Spawn place 10 is expected to hold loot index 2, the shades. Place 3 holds none: it
        // gives -1 and a sprite with no texture.
        Assert.Equal(2, collectables.GetCollectableIndex(10));
        Assert.Equal(-1, collectables.GetCollectableIndex(3));
        Assert.Equal("shades", collectables.GetCollectableSprite(10).name);
        Assert.Null(collectables.GetCollectableSprite(3).texture);
    }

    [Fact]
    public void TheFishWearsTheSuitOfItsBestLoot()
    {
        var fish = Get<FishUI>("Fish");
        // Dresses the fish with a best index and describes the result as the body sprite name,
        // plus "+shades" or "+crown" when those objects are active.
        Func<int, string> dress = i => { fish.DressUp(i); return fish.body.sprite.name + (fish.shades.activeSelf ? "+shades" : "") + (fish.crown.activeSelf ? "+crown" : ""); };
        Assert.Equal(new[] { "standardBody", "standardBody+shades", "clownBody", "clownBody", "ironBody", "batBody", "batBody+crown" },
            new[] { -1, 2, 3, 6, 7, 8, 11 }.Select(dress));
    }

    [Fact]
    public void LeaderboardAchievementsAndRateButtonsReachTheirServices()
    {
        // Two different buttons open the leaderboard, hence the count of two.
        Do("wait 0.1", "click buttonLeaderboard", "click buttonHiScore", "click buttonAchievements", "click Splash/buttonRate");
        Assert.Equal(2, Count("leaderboard LEADERBOARD_ID (AllTime)"));
        Assert.Equal(1, Count("Play Game Services: achievements"));
        Assert.Equal(1, Count("Review prompt"));
    }

    [Fact]
    public void ShareOnTwitterLogsInCapturesTheScreenAndPostsTheScore()
    {
        GameManager.score = 12;
        // Seven seconds covers the login, the screenshot and the post.
        Do("click buttonShareTwitter", "wait 7");
        Assert.Equal(1, Count("Twitter post: I scored 12"));
        Assert.Equal(1, Count("Alert: Thanks for sharing!"));
    }

    [Fact]
    public void TwitterLoginAndRequestFailuresShowAnAlert()
    {
        Do("wait 0.1");
        TwitterAndroid.showLoginDialog();
        TwitterAndroid.postStatusUpdate("score", new byte[0]);
        Assert.Equal(2, Count("Alert: Tweet Error"));
    }

    [Fact]
    public void AShareWhoseScreenshotCannotBeReadEnds()
    {
        // After 3 s the screenshot exists. Deleting it before the post reads it must end the share
        // with an error and no post.
        Do("click buttonShareTwitter", "wait 3");
        // The stub appends the file name to persistentDataPath with no separator, so the name must
        // already start with a slash.
        File.Delete(Application.persistentDataPath + "/clumsy.png");
        Do("wait 5");
        Assert.Equal(1, Count("Open file error"));
        Assert.Equal(0, Count("Twitter post"));
    }

    [Fact]
    public void ShareOnFacebookLogsInAndShowsThePublishDialogWithTheScore()
    {
        GameManager.score = 7;
        Do("click buttonShareFacebook");
        Assert.Equal(1, Count("Facebook dialog stream.publish"));
        Assert.Contains("description=WOW, I just scored 7", log.ToString());
    }

    [Fact]
    public void ShareScoreCallsThePage()
    {
        GameManager.score = 9;
        Do("send GameManager ShareScore");
        Assert.Equal(1, Count("Application.ExternalCall: fbPost(9)"));
    }

    [Fact]
    public void TheAdvertOpensItsUrl()
    {
        Do("click Splash/advert");
        Assert.Equal(1, Count("Application.OpenURL: http://download.example/flyingbird"));
    }

    [Fact]
    public void EscapeQuits()
    {
        Do("key Escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void HidingTheGameStopsTimeAndShowingItRestartsIt()
    {
        Do("send GameManager OnHideUnity false");
        Assert.Equal(0f, Time.timeScale);
        Do("send GameManager OnHideUnity true");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void AskForScoreSetsTheHighscoreFromGameCenter()
    {
        // A static score store, read when the game asks for the score.
        GameCenterManager.scores["clumsyFishHighscore"] = 42;
        Do("send GameManager AskForScore");
        Assert.Equal(42, Get<UserManager>("GameManager").highscore);
    }

    [Fact]
    public void TheBombExplodesOnACollisionAndPushesAwayAllButTheDestroyer()
    {
        var bomb = Engine.Find("Bomb");
        // The launch speed along x is expected to fall between 0 and 2.8.
        Assert.InRange(bomb.GetComponent<Rigidbody2D>().velocity.x, 0f, 2.8f);
        bomb.transform.position = new Vector3(-2f, 0f, 0f);
        Do("send Bomb OnCollisionEnter2D Player");
        Assert.Null(GameObject.Find("Bomb"));
        Assert.Equal(-2f, Engine.Find("Scene/explosion").transform.position.x);
        Assert.True(Fish.velocity.x > 0f);
        // The Destroyer is the one body the blast must leave unmoved.
        Assert.Equal(Vector2.zero, Get<Rigidbody2D>("Destroyer").velocity);
    }

    [Fact]
    public void TheDestroyerDestroysTriggersOnly()
    {
        Play();
        // The Player is not a trigger and survives, while the pipe is removed.
        Do("wait 1.7", "send Destroyer OnTriggerEnter2D Player", "send Destroyer OnTriggerEnter2D Level/pipe");
        Assert.NotNull(GameObject.Find("Player"));
        Assert.Null(GameObject.Find("Level/pipe"));
    }

    [Fact]
    public void TheWebViewReachesItsBackButtonEachFrame()
    {
        // The counter is static and keeps counting across tests, so the check compares against its
        // value before the tap.
        int before = KitchenSink.backCalls;
        Do("tap");
        Assert.Equal(before + 1, KitchenSink.backCalls);
    }

    [Fact]
    public void RemapMapsAValueBetweenRanges()
    {
        // 5 sits halfway through 0 to 10, and halfway through 0 to 100 is 50.
        Assert.Equal(50f, 5f.Remap(0f, 10f, 0f, 100f));
    }
}
