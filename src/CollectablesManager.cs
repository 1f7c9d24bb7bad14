/*
 * Maps a spawn position (a mine count) to loot. spawnPlaces and collectables are parallel lists,
 * so the slot where a position is found in spawnPlaces picks both the sprite and the loot index.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectablesManager : MonoBehaviour {

    public List<Sprite> collectables = new List<Sprite>();
    public List<int> spawnPlaces = new List<int>();


    public Sprite GetCollectableSprite(int index)
    {

        Sprite sprite = new Sprite();

        for (int i = 0; i < spawnPlaces.Count; i++)
        {

            if (index == spawnPlaces[i])
            {
                return collectables[i];
            }

        }



        return sprite;
    }

    /// <summary>
    /// If spawnPlaces holds 3, 7 and 12, position 7 gives 1 and any position not listed gives -1.
    /// </summary>
    public int GetCollectableIndex(int index)
    {

        for (int i = 0; i < spawnPlaces.Count; i++)
        {
            if (index == spawnPlaces[i])
            {
                return i;
            }
        }



        return -1;

    }
	
}
