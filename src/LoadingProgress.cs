/*
 * Simulates loading: Init clears READY and round_load and starts a coroutine that adds 25 per
 * frame up to 100 and then sets READY. LoadLevel switches to the stored scene.
 */
using UnityEngine;
using System.Collections;

public class LoadingProgress : MonoBehaviour
{
	public static LoadingProgress _LG;

	public bool READY;
	public int round_load;

	private string levelName;

	void Awake()
	{
		_LG = this;
	}

	public void Init(string level)
	{
		levelName = level;
		READY = false;
		round_load = 0;
		StartCoroutine(Loading());
	}

	IEnumerator Loading()
	{
		while (round_load < 100)
		{
			yield return null;
			round_load = Mathf.Min(round_load + 25, 100);
		}
		READY = true;
	}

	public void LoadLevel()
	{
		Application.LoadLevel(levelName);
	}
}
