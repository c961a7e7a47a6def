/*
 * Runs a coroutine that grows a list of active obstacle types, adding one every 5 to 24 seconds in
 * a sequence that bounces between types 1 and 3, clearing the list at each turn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObstacleManager : MonoBehaviour
{
    public static ObstacleManager _OM;
    bool generate;
    public List<ObstacleTypes> obstacles = new List<ObstacleTypes>();
    void Awake()
    {
        _OM = this;
    }
    public void Init()
    {
        // Stopping first leaves only one Generator running.
        Stop();
        StartCoroutine(Generator());
    }
    public void Stop()
    {
        StopAllCoroutines();
    }
    System.Collections.IEnumerator Generator()
    {
        generate = true;
        float timer = 0;
        float next = 0;
        int iteration = 1;
        int s = 1;
        obstacles = new List<ObstacleTypes>();
        obstacles.Add(ObstacleTypes.CLEAR);
        while (generate)
        {
            next = UnityEngine.Random.Range(5, 25);
            timer = 0;
            obstacles.Add((ObstacleTypes)iteration);
            while (timer < next && generate)
            {
                timer += Time.deltaTime;
                yield return null;
            }
            iteration += s;
            // After adding 1, 2, 3 the step reaches 4, turns back to 3 and clears the list, so the
            // next lap adds 3, 2, 1; reaching 0 turns forward again.
            if (iteration >= 4 || iteration <= 0)
            {
                s *= -1;
                iteration += s;
                obstacles.Clear();
            }
            yield return null;
        }
    }
    public void AddObstacleMode(ObstacleTypes addType)
    {
        obstacles.Add(addType);
    }
}
