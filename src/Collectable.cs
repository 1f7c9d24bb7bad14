/*
 * A pickup that stays hidden and non-colliding until Setup gives it a sprite and a loot index.
 * When a Player-tagged collider enters its trigger, it hides again, plays particles and sound, and
 * saves its index as the best collected one.
 */
using UnityEngine;

public class Collectable : MonoBehaviour {

    public int index;
    public ParticleSystem particles;

    private void Awake()
    {
        renderer.enabled = false;
        collider2D.enabled = false;
    }

    public void Setup(Sprite sprite, int i)
    {
        collider2D.enabled = true;
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        sr.sprite = sprite;
        renderer.enabled = true;
        index = i;
    }

    private void Collect()
    {
        renderer.enabled = false;
        collider2D.enabled = false;
        particles.Play();
        audio.Play();
        // Overwrites the saved best outright; Level only sets up loot whose index is above the
        // saved best, so in practice this write raises it.
        PlayerPrefs.SetInt(Const.bestCollectableIndex, index);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            Collect();
        }
    }

	
}
