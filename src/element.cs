/*
 * Lets an element return itself to its pool after a delay, which runs as a coroutine.
 */
using System.Collections;
using UnityEngine;

public class Element : PoolInfo 
{	
	public void UnspawnByTime(float time)
    {
        StartCoroutine(UnspawnTime(time));
    }

    IEnumerator UnspawnTime(float time)
    {
        yield return new WaitForSeconds(time);
        Unspawn();
    }
}
