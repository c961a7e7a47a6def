/*
 * Holds serializable flight values _speed, _amplitude, _freq, _offset, _timeOffset and rotation
 * settings.
 */
using UnityEngine;

[System.Serializable]
public class FlyPrizeParams
{
	public float _speed;
	public float _amplitude;
	public float _freq;
	public float _offset;
	public float _timeOffset;
	public bool _rotation;
	public Vector3 _rotSpeed;
}
