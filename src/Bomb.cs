/*
 * Gives a physics body a random rightward push of between 0 and 140 force units when it is
 * enabled. On its first collision it replaces itself with the explosion prefab at the same
 * position and under the same parent.
 */
using UnityEngine;

public class Bomb : MonoBehaviour {

    public GameObject explosionPrefab;
    public SpriteRenderer bombSprite;

    private void OnEnable()
    {
        rigidbody2D.AddForce(Vector2.right * Random.Range(0f, 140f));
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        GameObject go = Instantiate(explosionPrefab) as GameObject;
        go.transform.parent = transform.parent;
        go.transform.position = transform.position;
        Destroy(gameObject);
    }
}
