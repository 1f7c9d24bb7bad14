/*
 * A chest screen that, on each Show, lights the cells up to the saved best loot index. Cells
 * already seen are marked unlocked at once, and newer ones animate one by one, 0.3 seconds apart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ViewChest : View {

    public List<ChestCell> cells = new List<ChestCell>();

    public int lastBestIndex = -1;

	// Use this for initialization
	void Start () 
    {
        lastBestIndex = PlayerPrefs.GetInt(Const.bestCollectableIndex, -1);
        
	}

    public override void Show()
    {
        base.Show();
        StartCoroutine(SetCells());
    }

    private IEnumerator SetCells()
    {
        for (int i = 0; i <= PlayerPrefs.GetInt(Const.bestCollectableIndex, -1); i++)
        {
            if (i <= lastBestIndex)
            {
                cells[i].SetUnlocked();
            } else
            {
                cells[i].Unlock();
                yield return new WaitForSeconds(0.3f);

            }

        }
        // The new best is stored only after the loop, so the next Show animates only loot found
        // since this one: with lastBestIndex 2 and a best of 4, cells 3 and 4 animate.
        lastBestIndex = PlayerPrefs.GetInt(Const.bestCollectableIndex, -1);
        yield return null;
    }
}
