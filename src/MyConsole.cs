/*
 * Turns the console panel on or off each time ShowHideConsole is called.
 */
using UnityEngine;

public class MyConsole : MonoBehaviour
{
	public static MyConsole _MC;
	public GameObject consolePanel;

	void Awake()
	{
		_MC = this;
	}

	public void ShowHideConsole()
	{
		consolePanel.SetActive(!consolePanel.activeSelf);
	}
}
