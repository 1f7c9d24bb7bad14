/*
 * Shows one loot slot in three looks: grey with a lock overlay, white without the lock, or white
 * with particles and a sound for the moment of unlocking.
 */
using UnityEngine;

public class ChestCell : MonoBehaviour {

    public ParticleSystem particles;
    public GameObject lockedState;
    public UISprite sprite;

    public void Unlock()
    {
        particles.Play();
        // Needs an AudioSource on the same object, reached through the legacy audio property.
        audio.Play();
        sprite.color = Color.white;
        lockedState.SetActive(false);
    }

    public void SetLocked()
    {
        sprite.color = Color.gray;
        lockedState.SetActive(true);
    }

    public void SetUnlocked()
    {
        sprite.color = Color.white;
        lockedState.SetActive(false);
    }
	
}
