/*
 * Defines the kinds of pooled level piece, and a pooled block whose first child's renderer can
 * take a mask material that is undone when the block is disabled.
 */
using UnityEngine;
public enum LevelBlockType
{
	UTIL,
	GROUND_PLATFORM,
	GROUND_HOLE,
	GROUND_OBSTACLE,
	GROUND_CLEAR,
	BACKGROUND_NEAR_1,
	BACKGROUND_FAR_1,
	BACKGROUND_FAR_2,
	BACKGROUND_NEAR_2,
	BACKGROUND_MIDDLE_1,
	MASK_MIDDLE
}
public class LevelBlock : PoolInfo
{
	public LevelBlockType levelBlockType;

	Material oldMaterial;

	public int blocks;
	bool masked;

	public void OnDisable()
	{
		if (masked)
		{
			masked = false;
			MeshRenderer mr = GetMeshRenderer();
			// Drops the renderer's own material before putting back the shared material that
			// SetMask saved.
			Destroy(mr.material);
			mr.sharedMaterial = oldMaterial;
		}
	}

	public void SetMask(Material maskMaterial)
	{
		MeshRenderer mr = GetMeshRenderer();
		oldMaterial = mr.sharedMaterial;
		mr.material = maskMaterial;
		masked = true;
	}
	public MeshRenderer GetMeshRenderer()
	{
		return _transform.GetChild(0).GetComponent<MeshRenderer>();
	}
}
