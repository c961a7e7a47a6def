/*
 * Pairs a cell's scene transform with its serializable hex data.
 */
using UnityEngine;

public class MapCell : MonoBehaviour {
	public Transform cellTransform;
	public HexCell hexCell = new HexCell ();
}
