/*
 * Tiles a scrolling piece: each time it becomes visible it spawns a copy shifted right by its own
 * width under the same parent, and it destroys itself when no camera sees it.
 */
using UnityEngine;

public class Clonable : MonoBehaviour {

    public float spriteSizeMultiplier = 2;
	
    private void OnBecameVisible()
    {

        CloneMe();

    }

    private void OnBecameInvisible()
    {

        Destroy(gameObject);



    }

    private void CloneMe()
    {

        GameObject go = Instantiate(gameObject) as GameObject;
        go.transform.parent = transform.parent;
        if (GetComponent<SpriteRenderer>() != null) 
        {

            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            // The shift is x scale times the texture's pixel width times the multiplier: a scale
            // of 0.02, 256 pixels and the default 2 give 10.24 units.
            go.transform.localPosition += new Vector3((transform.localScale.x * sr.sprite.texture.width * spriteSizeMultiplier), 0f, 0f);
        }
        else
        {

            // Without a sprite renderer, the shift is simply twice the x scale.
            go.transform.localPosition += new Vector3((transform.localScale.x * 2), 0f, 0f);
        }


        go.name = name;


    }
}
