/*
 * Controls the fish body. Awake records the start position and gravity, then Reset leaves the body
 * weightless at its start; StartFlying restores gravity and gives a first flap, and touches during
 * play flap again. The first collision while alive calls GameManager.GameOver and sets a small
 * upward drift, while Pause and Resume save and restore velocity and gravity. Update also drives
 * the animator's isAlive flag from the game state.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof (Rigidbody2D))]
public class Player : MonoBehaviour {

    public GameManager gameManager;
    public float flapForce = 5.3f;
    public Animator animator;
    public AudioSource soundPunch;
    public ParticleSystem bubbles;

    private Vector3 startPosition;
    private float startGravity;
    private Vector2 pauseVelocity;
    private bool isAlive;

    private void Awake()
    {

        // Captured before Reset sets gravity to zero, so Resume and StartFlying restore the value
        // set in the editor.
        startPosition = transform.localPosition;
        startGravity = rigidbody2D.gravityScale;
        Reset();
    }

    private void FlapWings()
    {
        Vector3 worldPoint = Camera.main.WorldToScreenPoint(transform.position);
        // Dividing the screen position by the screen size gives a viewport height from 0 to 1.
        Vector3 viewportPoint = new Vector3 (worldPoint.x / Screen.width, worldPoint.y / Screen.height, 1);

        // Flaps are refused once the fish is in the top tenth of the screen.
        if (viewportPoint.y <= 0.9f)
        {
            audio.Play();
            // The velocity is replaced rather than added to, so every flap gives the same upward
            // speed however fast the fish was falling.
            rigidbody2D.velocity = new Vector2(0f, flapForce);
            
            bubbles.Play();
            StartCoroutine(FlapOff());
        }
    }

    private IEnumerator FlapOff()
    {
        yield return new WaitForEndOfFrame();
    }

    public void Pause()
    {

        // The velocity is saved for Resume, and gravity is set to zero so the body hangs in place
        // until then.
        pauseVelocity = rigidbody2D.velocity;
        rigidbody2D.velocity = Vector2.zero;
        rigidbody2D.gravityScale = 0f;
    }

    public void Resume()
    {
        rigidbody2D.velocity = pauseVelocity;
        rigidbody2D.gravityScale = startGravity;
    }

    public void Reset()
    {
        rigidbody2D.velocity = Vector2.zero;
        transform.localPosition = startPosition;
        rigidbody2D.gravityScale = 0f;
    }
    public void StartFlying()
    {
        FlapWings();
        isAlive = true;
        rigidbody2D.gravityScale = startGravity;
    }

    /// <summary>
    /// isAlive makes sure later bounces cannot call GameOver again; it is cleared on every
    /// collision.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (isAlive)
        {
            soundPunch.Play();
            gameManager.GameOver();
            // Negative gravity makes the body float slowly upward after death.
            rigidbody2D.gravityScale = -0.15f;
        }
        isAlive = false;
    }

    private void Update()
    {
        if (gameManager.gameState == GameState.inGame)
        {
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    FlapWings();
                }
            }
            
        }
        if (animator != null)
        {
            if (gameManager.gameState == GameState.gameOver)
            {
                animator.SetBool("isAlive", false);
            }
            else
            {
                animator.SetBool("isAlive", true);
            }
        }
    }

	
}
