/*
 * Maps the Scene enum to scene names by index, so the array order must match the enum order.
 */
using UnityEngine;

public class MySceneManager : MonoBehaviour
{
	public static MySceneManager _SceneM;

	public enum Scene
	{
		START,
		INTRO,
		GAME,
		KANGOBALL
	}

	public string[] scenes = { "start", "untro", "01-1", "kangoball2" };

	void Awake()
	{
		_SceneM = this;
	}
}
