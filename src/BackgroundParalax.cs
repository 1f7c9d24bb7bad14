/*
 * Scrolls a background sprite left while the game is in play, waiting for start, or in the menu.
 * The first time the sprite becomes visible it spawns one copy of itself just to its right under
 * the same parent, so the strip stays continuous. It destroys itself once no camera sees it.
 */
using UnityEngine;

public class BackgroundParalax : MonoBehaviour {

    public float speed;
    public SpriteRenderer spriteRenderer;
    public GameManager gameManager;

    private bool cloned = false;

    private void OnEnable()
    {
        gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
    }

    private void OnBecameVisible()
    {
        if (!cloned)
        {
            cloned = true;
            CloneMe();
        }
    }

    private void OnBecameInvisible()
    {
        Destroy(gameObject);
    }

    private void CloneMe()
    {
        GameObject go = Instantiate(gameObject) as GameObject;
        go.transform.parent = transform.parent;
        // The offset is x scale times the texture's pixel width times two: with a scale of 0.01
        // and a 512-pixel texture, the copy sits 10.24 units to the right.
        go.transform.localPosition = new Vector3(transform.localPosition.x + (transform.localScale.x * spriteRenderer.sprite.texture.width * 2), transform.localPosition.y, transform.localPosition.z);
        go.name = name;
    }

	
	private void Update () 
    {

        if (gameManager.gameState == GameState.inGame || gameManager.gameState == GameState.waitingForStart || gameManager.gameState == GameState.inMenu)
        {
            transform.Translate(new Vector3(-speed * Time.deltaTime, 0f, 0f));
        }

	}
}
