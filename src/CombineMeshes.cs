/*
 * Merges the meshes of this object and its children into one new mesh on this object's filter at
 * Awake, hiding each source object, unless disable is set.
 */
using UnityEngine;
[RequireComponent (typeof (MeshFilter))]
[RequireComponent (typeof (MeshRenderer))]
public class CombineMeshes : MonoBehaviour 
{
	public bool disable;
	void Awake()
	{
		if (!disable)
		{
			Vector3 lastPos = transform.position;
			// Child matrices are world-space, so the root sits at the origin while they are baked;
			// restoring lastPos then moves the merged mesh back into place.
			transform.position = Vector3.zero;
			Combine();
			transform.position = lastPos;
		}
	}
	void Combine()
	{
		MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();
		CombineInstance[] combine = new CombineInstance[filters.Length];
		for (int i = 0; i < filters.Length;i ++)
		{
			if (filters[i]==null)
			{
				continue;
			}
			combine[i].mesh = filters[i].sharedMesh;
			combine[i].transform = filters[i].transform.localToWorldMatrix; 
			filters[i].gameObject.SetActive(false); 
		}
		Mesh mesh = new Mesh();
		mesh.CombineMeshes (combine);
		transform.GetComponent<MeshFilter>().mesh = mesh;
		// This object's own filter is in the list and was hidden in the loop, so it is shown again
		// here.
		transform.gameObject.SetActive(true);
	}
}
