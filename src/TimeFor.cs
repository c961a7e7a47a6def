/*
 * Shows a countdown slider for a timed mode. SetTimeFor ends any running countdown and waits for
 * it before starting a new one. The new countdown sets the icon, tells GameManager the mode began,
 * drains the slider from 1 over the given seconds, then reports the end and hides the slider.
 * SetOver ends a countdown early unless godMode is on.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using uTools;

public class TimeFor : MonoBehaviour {

	public static TimeFor _TF;

	public Slider slider;
	public RectTransform mainPanel;

	bool timeForProcess = false;
	bool over = false;

	float timer = 0f;

	void Awake()
	{
		_TF = this;		
	}

	public void SetTimeFor(TimeForType type, float time)
	{
		StartCoroutine(ChangeType(type, time));
	}

	IEnumerator ChangeType(TimeForType newType, float time)
	{
		// If SetOver is ignored because godMode is on, this waits until the current countdown runs
		// out on its own.
		if(timeForProcess)
		{
			SetOver();

			while(timeForProcess)
			{
				yield return null;
			}
		}

		StartCoroutine(TimeForProcess(newType, time));
		yield return null;
	}

	public void SetTimer(float t)
	{
		timer = t;
	}

	IEnumerator TimeForProcess(TimeForType type, float time)
	{
		timeForProcess = true;		
		over = false;
		SetIcon(type);
		ShowSlider();

		GameManager._GM.SetupPlayerTimeFor(type);

		timer = 1f;

		// timer falls by deltaTime/time each frame, so time = 5 empties it in about 5 seconds;
		// SetTimer can move it, and over forces -1 so the loop exits.
		while(timer >= 0f)
		{
			slider.value = timer;
			if(over)
			{
				timer = -1f;
			}
			yield return null;

			timer -= Time.deltaTime/time;
		}

		GameManager._GM.TimeForOver(type);
		HideSlider();
		timeForProcess = false;
	}

	public void SetOver()
	{
		if(KangooControl._KC.godMode) return; 

		over = true;
	}

	void SetIcon(TimeForType type)
	{
		// Types not listed keep icon index 0.
		int id = 0;
		switch(type)
		{
			case TimeForType.BIRD:
				id = 10;
			break;

			case TimeForType.RHINO:
				id = 11;
			break;

			case TimeForType.PARACHUTE:
				id = 12;
			break;

			default:
			break;
		}
		
		slider.transform.FindChild("Image").GetComponent<Image>().sprite = IconsManager._IM.icons[id];		
	}

	public void ShowSlider()
	{
		mainPanel.GetComponent<uTweenPosition>().Play(PlayDirection.Forward);
	}

	public void HideSlider()
	{
		mainPanel.GetComponent<uTweenPosition>().Play(PlayDirection.Reverse);
	}
}
