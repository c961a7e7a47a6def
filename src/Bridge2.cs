/*
 * Builds a chain of physics blocks along the local X axis the first time the object is enabled.
 * CreateBlocks gets the block count from startX and endX and places blockPrefab copies as
 * children. It hinges each block to the one before it, then makes the inner blocks non-kinematic.
 * The init flag stops later enables from building a second chain.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bridge2 : MonoBehaviour
{
    Transform mT;

    public GameObject blockPrefab;

    public float startX;
    public float endX;

    public List<Transform> blocks = new List<Transform>();

    float space = .5f;
    Vector3 blockSize = new Vector3(1, 0.2f, 4);

    public bool init;

    private void Awake()
    {
        mT = transform;
    }

    private void OnEnable()
    {
        // init becomes true at the end of CreateBlocks, so disabling and re-enabling keeps the
        // existing chain.
        if (!init)
        {
            CreateBlocks(startX, endX);
        }
    }

    private void CreateBlocks(float start, float end)
    {
        blocks = new List<Transform>();
        int blocksCount = GetBlocksCount(start, end);

        for (int i = 0; i < blocksCount; i++)
        {
            Transform b = CreateBlock();
            b.SetParent(mT);
            // Each block sits one block width plus the gap further along, e.g. with width 1 and
            // gap 0.5, block 3 lands at x = 4.5.
            b.localPosition = Vector3.zero + Vector3.right * (i * (blockSize.x + space));
            b.localRotation = Quaternion.Euler(-10, Random.Range(-5f, 5f), 0);

            Rigidbody rb = b.GetComponent<Rigidbody>();
            // Every block after the first is jointed to the previous block's Rigidbody, so the
            // prefab needs both a HingeJoint and a Rigidbody.
            if (i > 0)
            {
                HingeJoint h = b.GetComponent<HingeJoint>();
                h.connectedBody = blocks[i - 1].GetComponent<Rigidbody>();
            }

            blocks.Add(b);
        }

        EnablePhysics(true);

        init = true;
    }

    private int GetBlocksCount(float start, float end)
    {
        float dist = end - start;
        // Truncates toward zero, e.g. a range of 0 to 10 gives 10 / 1.5 = 6.67, so 6 blocks; a
        // reversed range gives a count below one and builds nothing.
        int num = (int)(dist / (blockSize.x + space));

        return num;
    }

    private Transform CreateBlock()
    {
        GameObject go = Instantiate(blockPrefab);

        return go.GetComponent<Transform>();
    }

    private void EnablePhysics(bool turn)
    {
        // Starts at 1 and stops before the last index, so the first and last blocks keep the
        // prefab's kinematic setting.
        for (int i = 1; i < blocks.Count - 1; i++)
        {
            Rigidbody rb = blocks[i].GetComponent<Rigidbody>();
            rb.isKinematic = !turn;
        }
    }

    private void Update()
    {
    }

    private void OnCollisionEnter(Collision collision)
    {
        foreach (ContactPoint contact in collision.contacts)
        {
            Debug.DrawRay(contact.point, contact.normal, Color.white);
        }
        // Pauses the editor after drawing each contact normal.
        Debug.Break();
    }

}
