/*
 * Drives the world map. On Start it finishes a completed move by placing the player on the target
 * cell and, if that cell was locked, collecting its map objects and unlocking and opening it. A
 * tap on a map cell picks an adjacent cell that is not water as a new travel task, whose distance
 * grows with the number of unlocked cells. Turn shows or hides the map and camera, and UpdateMap
 * refreshes cell visuals and marks the pending target. The player and world come from
 * WorldManager, and the cell visuals from HexMapGen.
 */
using UnityEngine;

public class MapManager : MonoBehaviour
{
	public static MapManager _MP;

	public int startMeters = 300;
	public int cellMeters = 200;

	Vector3 pressPos;

	void Awake()
	{
		_MP = this;
	}

	void Start()
	{
		WorldPlayer player = WorldManager._WM.worldPlayer;
		if (player.currentTask == null || !player.currentTask.complete)
			return;

		player.currentCell = player.currentTask.targetCell;
		if (!player.currentCell.locked)
			return;

		// Only reached when the target cell is still locked, so objects are collected on arrival
		// at a locked cell.
		foreach (MapObject obj in WorldParse._WP.GetWorldSetts(WorldManager._WM.currentWorldName).mapObjects)
		{
			if (obj.coords.Equals(player.currentCell.coords))
			{
				obj.collected = true;
				player.mainMapObjects.Add(obj);
			}
		}
		HexMapGen._HMG.UnlockCell(player.currentCell.coords);
		HexMapGen._HMG.OpenCell(player.currentCell.coords);
	}

	void Update()
	{
		if (!CameraMover._CM.enabled || ClickEvent.IsGUIPress())
			return;

		// The press position is kept so that a release at the same screen position counts as a
		// tap, while a release elsewhere (a drag) is ignored.
		if (Input.GetButtonDown("Fire1"))
			pressPos = Input.mousePosition;

		RaycastHit hit;
		// The ray reaches up to 100 units and hits layer 30 only; the hit transform is then
		// matched to its cell by scanning every cell.
		if (Input.GetButtonUp("Fire1") && pressPos == Input.mousePosition
			&& Physics.Raycast(CameraMover._CM.cam.ScreenPointToRay(Input.mousePosition), out hit, 100, 1 << 30))
		{
			foreach (MapCell cell in HexMapGen._HMG.worldCells)
			{
				if (cell.cellTransform == hit.transform)
					ChooseCell(cell.hexCell.coords.x, cell.hexCell.coords.y);
			}
		}
	}

	public void ChooseCell(int x, int y)
	{
		WorldPlayer player = WorldManager._WM.worldPlayer;
		HexCell cell = WorldManager._WM.world[x, y];
		// Ignored: the player's own cell, cells that are not adjacent to it, and cell types the
		// world lists as water.
		if (cell == player.currentCell || !HexMapGen._HMG.IsCellsNear(player.currentCell.coords, cell.coords)
			|| WorldParse._WP.GetWorldSetts(WorldManager._WM.currentWorldName).waterTypes.Contains(cell.cellType))
			return;

		// Replaces any previous task, whether complete or not.
		player.currentTask = new WorldTask();
		player.currentTask.targetCell = cell;
		// With the defaults, 3 unlocked cells give 300 + 200 × 3 = 900 meters.
		player.currentTask.meters = startMeters + cellMeters * HexMapGen._HMG.UnlockedCellsCount();
		UpdateMap();
	}

	public void Turn(bool turn)
	{
		HexMapGen._HMG.gameObject.SetActive(turn);
		CameraMover._CM.Turn(turn);
		// When turned on, the camera jumps to the player's cell and the visuals refresh; turning
		// off only hides.
		if (turn)
		{
			CameraMover._CM.SetToPos(HexMapGen._HMG.GetCell(WorldManager._WM.worldPlayer.currentCell.coords).cellTransform.position);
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
		WorldTask task = WorldManager._WM.worldPlayer.currentTask;
		foreach (MapCell cell in HexMapGen._HMG.worldCells)
			cell.cellTransform.GetChild(1).gameObject.SetActive(task != null && !task.complete && cell.hexCell == task.targetCell);
	}
}
