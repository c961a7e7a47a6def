/*
 * Keeps the camera at target's position plus an offset that eases toward normalFrame or
 * rhinoFrame. X tracks the target at once, while y and z ease. SetStop freezes movement, and Run
 * lets x keep following while stopped. LerpBackgroundColorTo fades the background colour in a
 * coroutine.
 */
using UnityEngine;
using System.Collections;

public class CameraFollow2 : MonoBehaviour
{
	public static CameraFollow2 _CF2;

	public Transform target;
	public Vector3 normalFrame = new Vector3(5f, 2.5f, -12f);
	public Vector3 rhinoFrame = new Vector3(6f, 3.5f, -15f);
	public float smooth = 3f;

	private Camera cam;
	private Vector3 frame;
	private Vector3 currentFrame;
	private bool stop;
	private bool run;

	void Awake()
	{
		_CF2 = this;
		cam = GetComponent<Camera>();
		frame = normalFrame;
		currentFrame = frame;
	}

	void LateUpdate()
	{
		// With smooth 3 and a 0.02 frame time, each frame closes 6% of the remaining gap.
		currentFrame = Vector3.Lerp(currentFrame, frame, Time.deltaTime * smooth);
		Vector3 to = target.position + currentFrame;
		Vector3 pos = transform.position;
		// While stopped, x follows only if run is set. Y and z hold still until stop is cleared.
		if (!stop || run)
		{
			pos.x = to.x;
		}
		if (!stop)
		{
			pos.y = Mathf.Lerp(pos.y, to.y, Time.deltaTime * smooth);
			pos.z = Mathf.Lerp(pos.z, to.z, Time.deltaTime * smooth);
		}
		transform.position = pos;
	}

	public void LerpBackgroundColorTo(Color c, float time)
	{
		// Cancels any fade in progress, so a new fade starts from the colour shown right now.
		StopAllCoroutines();
		StartCoroutine(LerpBackground(cam.backgroundColor, c, time));
	}

	IEnumerator LerpBackground(Color from, Color to, float time)
	{
		for (float t = 0; t < 1f; t += Time.deltaTime / time)
		{
			cam.backgroundColor = Color.Lerp(from, to, t);
			yield return null;
		}
		cam.backgroundColor = to;
	}

	public void RhinoFrame()
	{
		frame = rhinoFrame;
	}

	public void NormalFrame()
	{
		frame = normalFrame;
	}

	public void ChangeFrame()
	{
		// Compares against the target frame, not the eased currentFrame, so it flips correctly
		// even mid-ease.
		frame = frame == normalFrame ? rhinoFrame : normalFrame;
	}

	public void SetStop(bool stop)
	{
		this.stop = stop;
	}

	public void Run(bool run)
	{
		this.run = run;
	}
}
