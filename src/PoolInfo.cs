/*
 * Per-instance pool record: Unspawn returns the object to its pool under mainPoolID, and
 * unspawnOffset shifts its x for Unspawner2.
 */
using UnityEngine;

public class PoolInfo : MonoBehaviour
{
    public BasePool pool;
    public int mainPoolID;
    public Transform _transform;
    public float unspawnOffset;

    void Awake()
    {
        _transform = GetComponent<Transform>();
    }
    public void Unspawn()
    {
        pool.GoToPool(mainPoolID, this.gameObject);
    }
}
