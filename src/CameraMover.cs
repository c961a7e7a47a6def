/*
 * Pans a map camera by mouse drag and zooms it with the scroll wheel each LateUpdate, keeping it
 * inside rectangular X/Z limits and at a fixed height. MoveToPos glides the camera with an eased
 * coroutine, and a drag stops that coroutine and takes over. The FAR state parks the camera at a
 * fixed overview spot and size and ignores input until DEFAULT puts the saved position back.
 */
using UnityEngine;
using System.Collections;

public class CameraMover : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so it holds the most recently awakened instance.
	/// </summary>
	public static CameraMover _CM;

	public Camera cam;

	public float zoomSpeed = 10f;

	/// <summary>
	/// Minimum (x) and maximum (y) orthographic size for scroll zoom.
	/// </summary>
	private Vector2 camZoomLimit = new Vector2 (1f,6f);

	/// <summary>
	/// Packed as minX, minZ, maxX, maxZ, in that order, for CheckLimits.
	/// </summary>
	public Vector4 CamLimits = new Vector4 (-30f,-30f,30f,30f);

	private float zoomFactor;

	private bool panFactor;

	private Vector3 mouseOrigin;	// Position of cursor when mouse dragging starts
	private Vector3 ResetCamera = new Vector3();
	
	private Vector3 Origin;		//Touch origin
	private Vector3 Diference;	//Touch difference
	private bool Drag = false;

	/// <summary>
	/// Every drag frame forces the camera Y to this value.
	/// </summary>
	public float yHeight;

	/// <summary>
	/// Saved when entering FAR and restored on DEFAULT; Vector3.zero means nothing was saved.
	/// </summary>
	private Vector3 lastPos = Vector3.zero;

	public MapCamStates mapCamState;

	public enum MapCamStates {
		DEFAULT,
		FAR
	}

	void Awake () {
		_CM = this;
	}

	void Start () {
		ResetCamera = cam.transform.position;
	}

	void LateUpdate () {

		if (mapCamState == MapCamStates.FAR) {
			return;
		}

		if (ClickEvent.IsGUIPress ()) {//UI check
			return;
		}

		if (Input.GetButton ("Fire1")) {
			
			// The camera is placed so the world point grabbed at drag start stays under the
			// cursor. Example: Origin (5,_,5) and the cursor now maps to camera+(2,_,1), so the
			// camera goes to (3,_,4).
			Diference = (cam.ScreenToWorldPoint (Input.mousePosition)) - cam.transform.position;
			if (Drag == false) {
				Drag = true;
				Origin = cam.ScreenToWorldPoint (Input.mousePosition);
			}
		}
		else {
			Drag = false;
		}

		if (Drag == true) {
			// Cancels a running MoveToPos glide so it does not fight the drag.
			StopAllCoroutines ();
			cam.transform.position = Origin - Diference;
			cam.transform.position = new Vector3 (cam.transform.position.x,yHeight,cam.transform.position.z);
			CheckLimits ();
		}

		//---ZOOM MANAGMENT---//
		zoomFactor = Input.GetAxis ("Mouse ScrollWheel");

		if (zoomFactor != 0f) {
			// Only the sign of the scroll counts, so each frame steps by deltaTime*zoomSpeed, e.g.
			// 0.02*10 = 0.2. Scrolling up raises the size, which zooms out.
			cam.orthographicSize = Mathf.Clamp (cam.orthographicSize + Time.deltaTime * zoomSpeed * Mathf.Sign (zoomFactor), camZoomLimit.x, camZoomLimit.y);
		}
		//-------//


	}

	/// <summary>
	/// Clamps X and Z separately, so a corner overshoot is fixed on both axes.
	/// </summary>
	private void CheckLimits () {
		if (cam.transform.position.x < CamLimits.x) {
			cam.transform.position = new Vector3 (CamLimits.x,cam.transform.position.y,cam.transform.position.z);
		}

		if (cam.transform.position.x > CamLimits.z) {
			cam.transform.position = new Vector3 (CamLimits.z,cam.transform.position.y,cam.transform.position.z);
		}

		if (cam.transform.position.z < CamLimits.y) {
			cam.transform.position = new Vector3 (cam.transform.position.x,cam.transform.position.y,CamLimits.y);
		}
		
		if (cam.transform.position.z > CamLimits.w) {
			cam.transform.position = new Vector3 (cam.transform.position.x,cam.transform.position.y,CamLimits.w);
		}
	}

	/// <summary>
	/// Jumps instantly to the target X/Z and keeps the current height.
	/// </summary>
	public void SetToPos (Vector3 pos) {
		Vector3 currPos = cam.transform.position;
		Vector3 fixPos = new Vector3 (pos.x,currPos.y,pos.z);
		cam.transform.position = fixPos;
	}

	public void MoveToPos (Vector3 pos) {
		StopAllCoroutines ();
		StartCoroutine (MoveToPosP (pos));
	}

	/// <summary>
	/// t grows by deltaTime each frame, so the glide takes about one second. The last eased frame
	/// can stop short of t=1, so the end position is set exactly after the loop.
	/// </summary>
	IEnumerator MoveToPosP (Vector3 pos) {

		float time = 1f;
		
		Vector3 startPos = cam.transform.position;
		Vector3 endPos = new Vector3(pos.x,startPos.y,pos.z);

		Vector3 vel = Vector3.zero;

		float t = 0f;

		while (t <= 1f) {

			float newX = EasingFunction.EaseInOutQuad (startPos.x, endPos.x, t);
			float newZ = EasingFunction.EaseInOutQuad (startPos.z, endPos.z, t);
			
			cam.transform.position = new Vector3 (newX,startPos.y,newZ);

			yield return null;
			t += Time.deltaTime / time;
		}

		cam.transform.position = endPos;

	}

	/// <summary>
	/// Disables both the input handling and the rendering camera together.
	/// </summary>
	public void Turn (bool turn) {
		this.enabled = turn;
		cam.enabled = turn;
	}

	public void SwitchMode () {
		
		switch (mapCamState) {
		case MapCamStates.DEFAULT:
			ToggleState (MapCamStates.FAR);
			break;

		case MapCamStates.FAR:
			ToggleState (MapCamStates.DEFAULT);
			break;
		}

	}

	/// <summary>
	/// Setting the current state again does nothing. The state field changes last, after the
	/// position and size are applied.
	/// </summary>
	public void ToggleState (MapCamStates newState) {
		
		if (newState == mapCamState) {
			return;
		}

		switch (newState) {
		case MapCamStates.DEFAULT:
			cam.orthographicSize = 2f;

			if (lastPos != Vector3.zero) {
				cam.transform.position = lastPos;
			}

			break;

		case MapCamStates.FAR:
			lastPos = cam.transform.position;
			cam.transform.position = new Vector3 (-0.8f,cam.transform.position.y,0.13f);
			cam.orthographicSize = 5.5f;
			break;
		}

		mapCamState = newState;
	}

}
