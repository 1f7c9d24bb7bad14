/*
 * Marks where a run starts in the loot sequence by reading the saved best loot index at Start and
 * again at each switch to the in-game state. GetCollectedLootIndexes then reports every index
 * above that mark, up to the current saved best.
 */
using UnityEngine;
using System.Collections.Generic;

public class Chest : MonoBehaviour {

    private int startIndex = -1;

    private void OnEnable()
    {
        GameManager.OnGameStateChange += OnGameStateChange;
    }

    private void OnDisable()
    {
        GameManager.OnGameStateChange -= OnGameStateChange;
    }

    private void Start()
    {
        startIndex = PlayerPrefs.GetInt(Const.bestCollectableIndex, -1);
    }

    private void OnGameStateChange(GameState newState)
    {
        if (newState == GameState.inGame)
        {
            startIndex = PlayerPrefs.GetInt(Const.bestCollectableIndex, -1);
        } 
    }

    /// <summary>
    /// With a start mark of 2 and a saved best of 5 this returns 3, 4 and 5; if the best has not
    /// risen during the run, the list is empty.
    /// </summary>
    public List<int> GetCollectedLootIndexes()
    {
        List<int> indexes = new List<int>();
        for (int i = 0; i <= PlayerPrefs.GetInt(Const.bestCollectableIndex, -1); i++)
        {
            if (i > startIndex)
            {
                indexes.Add(i);
            }
        }

        return indexes;
    }
	
}
