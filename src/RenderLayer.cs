/*
 * On Start, applies the configured sorting layer, sorting order and material render queue to this
 * object's MeshRenderer.
 */
using UnityEngine;

public class RenderLayer : MonoBehaviour {
	MeshRenderer r;
	public string layerName;
	public int order;
	public int matQueue;
	void Start () {
		r = GetComponent<MeshRenderer>();
		r.sortingLayerName=layerName;
		r.sortingOrder=order;
		// Changing sharedMaterial affects every renderer that uses the same material.
		r.sharedMaterial.renderQueue = matQueue;
	}

}
