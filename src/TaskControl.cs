/*
 * Each frame, marks tasks whose remaining count has reached zero as complete. When a notice
 * transform was set, it also shows that task's description on it for 3 seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TaskControl : MonoBehaviour
{
	public static TaskControl _TC;

	Transform notice;

	void Awake()
	{
		_TC = this;
	}

	public void SetNoticeTransform(Transform t)
	{
		notice = t;
		notice.gameObject.SetActive(false);
	}

	void Update()
	{
		if (GameManager._GM == null) return;
		foreach (Task2 t in TaskManager2._TM2.currentTaskList)
		{
			if (t.complete || TaskManager2._TM2.GetLeft(t) > 0) continue;
			t.complete = true;
			if (notice != null) StartCoroutine(ShowNotice(t));
		}
	}

	IEnumerator ShowNotice(Task2 t)
	{
		notice.gameObject.SetActive(true);
		notice.GetComponentInChildren<Text>().text = TaskManager2._TM2.GetFullDescription(t, false);
		yield return new WaitForSeconds(3f);
		// Checked again because the notice object may have been destroyed during the wait.
		if (notice != null) notice.gameObject.SetActive(false);
	}
}
