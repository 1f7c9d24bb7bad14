/*
 * On Start it waits until the end of the frame, then plays its particles on the Foreground sorting
 * layer. It then pushes every 2D body within radius directly away from its centre with a force
 * equal to power.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Explosion : MonoBehaviour {

    public ParticleSystem explosionParticles;
    public float radius = 3f;
    public float power = 10f;
    

    private void Start()
    {
        StartCoroutine(Explode());
    }

    public IEnumerator Explode()
    {
        yield return new WaitForEndOfFrame();
        explosionParticles.renderer.sortingLayerName = "Foreground";
        explosionParticles.Play(true);

        Rigidbody2D[] rigidbodies = GetRigidbodiesInRadius();
        foreach (Rigidbody2D rb in rigidbodies)
        {
            // Because the direction is normalised, every body gets the same push whatever its
            // distance; a body exactly at the centre gets a zero vector and is not pushed.
            Vector3 direction = (rb.transform.position - transform.position).normalized;
            rb.AddForce(direction * power);
        }
    }

    public Rigidbody2D[] GetRigidbodiesInRadius()
    {

        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, radius);
        List<Rigidbody2D> rigidbodies = new List<Rigidbody2D>();

        foreach (Collider2D c in colliders)
        {
            // Colliders tagged Destroyer are excluded; a body with several colliders in range is
            // added once per collider and so is pushed that many times.
            if ((c.GetComponent<Rigidbody2D>() != null) && (c.tag != "Destroyer"))
            {
                rigidbodies.Add(c.rigidbody2D);
            }
        }


        return rigidbodies.ToArray();
    }

	
}
