/*
 * Destroys the object of any trigger collider that touches this one; objects with solid colliders
 * are left alone.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour {

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.isTrigger)
        {
            Destroy(other.gameObject);
        }
    }

}
