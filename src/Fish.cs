/*
 * Tilts the sprite around z in proportion to the body's vertical speed, so with a positive
 * angleMultiplier a rising fish noses up and a falling one noses down.
 */
using UnityEngine;

public class Fish : MonoBehaviour {

	public Rigidbody2D rb;
	public float angleMultiplier;

	private void Update () 
	{

		transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, rb.velocity.y * angleMultiplier);

	}

}
