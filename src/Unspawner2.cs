/*
 * Tracks spawned pooled objects and returns them to their pools: those far behind a point, ground
 * pieces ahead of one, far background pieces in an x range, or all at once. Each pass walks the
 * list backwards, so RemoveAt never shifts an entry still to be visited.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Unspawner2 : MonoBehaviour
{
    public static Unspawner2 _U2;

    Transform target;

    public List<PoolInfo> spawnList = new List<PoolInfo>();

    void Awake()
    {
        _U2 = this;
    }
    public void AddSpawn(PoolInfo block)
    {
        spawnList.Add(block);
    }
    public void CheckUnspawn(float x)
    {
        StartCoroutine(UnspawnProcess(x));
    }
    public void UnspawnAll()
    {
        // Stops running passes so none touches the list while it is emptied.
        StopAllCoroutines();
        for (int i = spawnList.Count - 1; i >= 0; i--)
        {
            spawnList[i].Unspawn();
            spawnList.RemoveAt(i);
        }
        spawnList.Clear();
    }
    IEnumerator UnspawnProcess(float targetX)
    {
        // Checks one item per frame; Mathf.Min pulls i back in range if the list shrank meanwhile,
        // e.g. from 5 to 3 gives i 2.
        for (int i = spawnList.Count - 1; i >= 0; i = Mathf.Min(i, spawnList.Count) - 1)
        {
            // Removes items whose x plus offset trails targetX by more than 40; e.g. target 100
            // and item at 55 gives 45, so it goes.
            if ((targetX - (spawnList[i]._transform.position.x + spawnList[i].unspawnOffset)) > 40f)
            {
                spawnList[i].Unspawn();
                spawnList.RemoveAt(i);
            }
            yield return null;
        }
    }
    public void UnspawnForward(float x)
    {
        StartCoroutine(UnspawnForwardP(x));
    }
    IEnumerator UnspawnForwardP(float targetX)
    {
        // Runs in one frame; only UTIL and ground platform, hole and obstacle blocks at or past
        // targetX are removed, and entries without a LevelBlock stay.
        for (int i = spawnList.Count - 1; i >= 0; i--)
        {
            if ((spawnList[i]._transform.position.x + spawnList[i].unspawnOffset) >= targetX)
            {
                LevelBlock lb = spawnList[i].GetComponent<LevelBlock>();
                if (lb == null)
                    continue;
                if (lb.levelBlockType == LevelBlockType.UTIL
                    || lb.levelBlockType == LevelBlockType.GROUND_HOLE
                    || lb.levelBlockType == LevelBlockType.GROUND_OBSTACLE
                    || lb.levelBlockType == LevelBlockType.GROUND_PLATFORM)
                {
                    spawnList[i].Unspawn();
                    spawnList.RemoveAt(i);
                }
            }
        }
        yield return null;
    }
    public void UnspawnBackground(float minX, float maxX)
    {
        StartCoroutine(UnspawnBackgroundP(minX, maxX));
    }
    IEnumerator UnspawnBackgroundP(float minX, float maxX)
    {
        for (int i = spawnList.Count - 1; i >= 0; i--)
        {
            // The range includes both ends and ignores unspawnOffset.
            if (spawnList[i]._transform.position.x >= minX)
                if (spawnList[i]._transform.position.x <= maxX)
                {
                    LevelBlock lb = spawnList[i].GetComponent<LevelBlock>();
                    if (lb == null)
                        continue;
                    // Only the far background layers are removed here.
                    if (lb.levelBlockType == LevelBlockType.BACKGROUND_FAR_1
                        || lb.levelBlockType == LevelBlockType.BACKGROUND_FAR_2)
                    {
                        spawnList[i].Unspawn();
                        spawnList.RemoveAt(i);
                    }
                }
        }
        yield return null;
    }
}
