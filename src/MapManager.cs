using UnityEngine;

public class MapManager : MonoBehaviour
{
	public static MapManager _MP;

	void Awake()
	{
		_MP = this;
	}

	public void Turn(bool turn)
	{
		HexMapGen._HMG.gameObject.SetActive(turn);
		CameraMover._CM.Turn(turn);
		if (turn)
		{
			UpdateMap();
		}
	}

	public void AnimateGo()
	{
		CameraMover._CM.MoveToPos(HexMapGen._HMG.GetCell(WorldManager._WM.worldPlayer.currentCell.coords).cellTransform.position);
	}

	public void SwitchCameraMode()
	{
		CameraMover._CM.SwitchMode();
	}

	public void UpdateMap()
	{
		HexMapGen._HMG.UpdateMap2();
	}
}
