/*
 * Acts as the central state machine. The gameState and static score properties raise static events
 * on every assignment, and each public transition sets the state first and then resets or drives
 * Driver, Player and Level. Chest and FishUI react to state changes, Mine adds points through
 * AddScore, and a single new touch in the waiting state starts a run.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {	

    public UserManager userManager;
    public Driver driver;
    public Player player;
    public Level level;
    public delegate void GameStateHandler(GameState newState);
    /// <summary>
    /// Static, so subscribers register without a reference; the null check in the setter covers the
    /// case where nobody has subscribed.
    /// </summary>
    public static GameStateHandler OnGameStateChange;

    public delegate void OnScoreChangeHandler(int newScore);
    public static OnScoreChangeHandler OnScoreChange;

    private GameState _gameState;
    public GameState gameState
    {

        get
        {
            return _gameState;
        }

        set
        {
            _gameState = value;
            // Fires even when the value has not changed, so setting the same state twice notifies
            // listeners twice.
            if (OnGameStateChange != null)
            {
                OnGameStateChange(value);
            }
        }
    }

    /// <summary>
    /// Static, so Mine (through AddScore) and the sharing code in UserManager can reach it without
    /// a GameManager reference.
    /// </summary>
    private static int _score;

    public static int score
    {
        get
        {
            return _score;
        }

        set
        {
            _score = value;
            if (OnScoreChange != null)
            {
                OnScoreChange(value);
            }
        }
    }



    private void Start()
    {
        // Caps the frame rate at 45; the first state assignment here reaches any listener that
        // subscribed in its OnEnable.
        Application.targetFrameRate = 45;
        gameState = GameState.inMenu;
    }

    public void BackToMenu()
    {
        gameState = GameState.inMenu;
        // The state is set before the resets, so listeners see the new state while the old level
        // objects still exist.
        driver.Reset();
        player.Reset();
        level.Reset();
        score = 0;
    }

    public void ResetGame()
    {
        gameState = GameState.waitingForStart;
        driver.Reset();
        player.Reset();
        level.Reset();
        score = 0;
    }

    public void StartGame()
    {
        gameState = GameState.inGame;
        player.StartFlying();
    }

    public void Pause()
    {
        gameState = GameState.paused;
        player.Pause();
    }

    public void Resume()
    {
        gameState = GameState.inGame;
        player.Resume();
    }

    public void GameOver()
    {
        gameState = GameState.gameOver;
        userManager.ShowBanner();
		// Only the first matching threshold asks for a rating, and only when this run crosses it
		// for the first time: a score of 55 with a highscore of 10 matches the 20 check and
		// prompts once.
		if (score >= 20 && userManager.highscore < 20)
		{	
			userManager.Rate();	
		}
		
		else if (score >= 50 && userManager.highscore < 50)
		{	
			userManager.Rate();	
		}
		
		else if (score >= 100 && userManager.highscore < 100)
		{	
			userManager.Rate();	
		}

        // The highscore is read here before SubmitHighscore updates it, so the rating checks above
        // compare against the old best.
        if (score > userManager.highscore)
        {
            userManager.SubmitHighscore(score);
        }
        userManager.ShowBanner();
		
		
	}

    public static void AddScore()
    {
        score++;
    }

    private void Update()
    {
        if (gameState == GameState.waitingForStart)
        {
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    StartGame();
                }
            }
        }
    }

	
}
