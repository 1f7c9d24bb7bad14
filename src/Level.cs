/*
 * Builds and scrolls the play field. Reset clears the spawned children and the background, then
 * creates one new ground and one new background. While the game is in play, Update adds up play
 * time and spawns a pipe every pipesDensity / driver.speed seconds. Each pipe carries a Mine whose
 * index is its spawn order, and it also carries loot when CollectablesManager maps the next
 * position to an index above the saved best.
 */
using UnityEngine;
using System.Collections.Generic;

public class Level : MonoBehaviour {

    public GameManager gameManager;
    public CollectablesManager collectablesManager;
    public float progress = 0;
    public Driver driver;
    public List<Mine> mines = new List<Mine>();
    public GameObject groundPrefab;
    public Transform backgroundRoot;
    public GameObject backgroundPrefab;
    public GameObject pipePrefab;
    public float pipesDensity = 2.7f;
    public float maxHeight = 1.5f;
    public float minHeight = -1.3f;

    private float lastProgress = 0;
    private GameObject lastPipe;

    private void Start()
    {
        Reset();
    }

    public void Reset()
    {
        // Destroy takes effect at the end of the frame, so the old children can be walked safely
        // here and are still present while the new ground is added.
        foreach (Transform t in transform)
        {
            GameObject.Destroy(t.gameObject);
        }

        GameObject ground = Instantiate(groundPrefab) as GameObject;
        ground.transform.parent = transform;
        foreach (Transform t in backgroundRoot)
        {
            Destroy(t.gameObject);
        }

        GameObject bg = Instantiate(backgroundPrefab) as GameObject;
        bg.transform.parent = backgroundRoot;

        mines = new List<Mine>();
        progress = 0;
        lastProgress = 0;
    }

    private void Update()
    {
        if (gameManager.gameState == GameState.inGame)
        {
            progress += Time.deltaTime;

            // With the defaults of 2.7 and 1.6, a pipe appears about every 1.69 seconds of play,
            // which keeps pipes about pipesDensity world units apart.
            if (progress - lastProgress >= (pipesDensity / driver.speed))
            {
                SpawnPipe();
                lastProgress = progress;
            }
        }
    }

    private void SpawnPipe()
    {

        GameObject go = Instantiate(pipePrefab) as GameObject;
        go.transform.parent = transform;

        if (lastPipe != null)
        {
            // Pipes appear pipesDensity + 3 units ahead of the driver (5.7 with the defaults), at
            // a random height between minHeight and maxHeight.
            go.transform.localPosition = new Vector3(driver.transform.localPosition.x + pipesDensity + 3, Random.Range(minHeight, maxHeight), 0f);
        }
        else
        {
            go.transform.localPosition = new Vector3(driver.transform.localPosition.x + pipesDensity + 3, Random.Range(minHeight, maxHeight), 0f);
        }
        lastPipe = go;
        Mine mine = go.GetComponent<Mine>();
        // The index equals the number of mines spawned since Reset, starting at 0.
        mine.index = mines.Count;
        mine.gameManager = gameManager;
        mines.Add(mine);


        // Looks up position index + 1. With a saved best of 1 and a mapping that gives loot index
        // 2, the collectable is shown and set to 2; a position with no mapping gives -1, which is
        // never above a saved best of at least -1.
        if (PlayerPrefs.GetInt(Const.bestCollectableIndex, -1) < collectablesManager.GetCollectableIndex(mine.index + 1))
        {
            Sprite sprite = collectablesManager.GetCollectableSprite(mine.index + 1);
            if (sprite != null)
            {
                mine.collectable.gameObject.SetActive(true);
                mine.collectable.Setup(sprite, collectablesManager.GetCollectableIndex(mine.index + 1));
            }

        }
    }

	
}
