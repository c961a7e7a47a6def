/*
 * Tells whether the pointer is over UI; false without an EventSystem.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public static class ClickEvent
{
	public static bool IsGUIPress()
	{
		if (EventSystem.current == null) return false;
		return EventSystem.current.IsPointerOverGameObject();
	}
}
