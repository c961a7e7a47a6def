using UnityEngine;
using System;

public class CameraFollow2 : MonoBehaviour
{
	public static CameraFollow2 _CF2;

	public Transform target;

	private Camera cam;
	private Color bgFrom;
	private Color bgTo;
	private float bgTime;
	private float bgT = 1f;

	void Awake()
	{
		_CF2 = this;
		cam = GetComponent<Camera>();
	}

	void Update()
	{
		if (bgT >= 1f) return;
		bgT += Time.deltaTime / bgTime;
		cam.backgroundColor = Color.Lerp(bgFrom, bgTo, bgT);
	}

	public void LerpBackgroundColorTo(Color c, float time)
	{
		bgFrom = cam.backgroundColor;
		bgTo = c;
		bgTime = time;
		bgT = 0f;
	}

	public void RhinoFrame()
	{
		throw new NotImplementedException();
	}

	public void NormalFrame()
	{
		throw new NotImplementedException();
	}

	public void ChangeFrame()
	{
		throw new NotImplementedException();
	}

	public void SetStop(bool stop)
	{
		throw new NotImplementedException();
	}

	public void Run(bool run)
	{
		throw new NotImplementedException();
	}
}
