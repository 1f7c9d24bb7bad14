/*
 * Moves this object right at speed units per second while the game is in play, waiting, or in the
 * menu; Reset puts it back at its parent's origin, and Level spaces pipes from its position and
 * speed.
 */
using UnityEngine;

public class Driver : MonoBehaviour {

    public GameManager gameManager;
    public float speed = 1.6f;
    
    
	private void Start () 
    {
        Reset();
	}
	
    public void Reset()
    {
        transform.localPosition = Vector3.zero;
    }

	private void Update () 
    {
        if (gameManager.gameState == GameState.inGame || gameManager.gameState == GameState.waitingForStart || gameManager.gameState == GameState.inMenu)
        {
            transform.Translate(new Vector3(speed * Time.deltaTime, 0f, 0f));
        }
	}
}
