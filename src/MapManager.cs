using UnityEngine;
using System;

public class MapManager : MonoBehaviour
{
	public static MapManager _MP;

	void Awake()
	{
		_MP = this;
	}

	public void Turn(bool turn)
	{
		throw new NotImplementedException();
	}

	public void AnimateGo()
	{
		throw new NotImplementedException();
	}

	public void SwitchCameraMode()
	{
		throw new NotImplementedException();
	}

	public void UpdateMap()
	{
		HexMapGen._HMG.UpdateMap2();
	}
}
