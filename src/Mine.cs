/*
 * Adds a point and plays the pop sound when a collider leaves its trigger while the game is in
 * play; exits in any other state are ignored.
 */
using UnityEngine;

public class Mine : MonoBehaviour {

    public int index;
    public Collectable collectable;
    public GameManager gameManager;

	private void OnTriggerExit2D (Collider2D other) 
    {
        if (gameManager.gameState == GameState.inGame)
        {
            GameManager.AddScore();
            AudioFXPop.Play();
        }
	}
}
