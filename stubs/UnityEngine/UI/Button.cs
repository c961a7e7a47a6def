// Stand-in for UnityEngine.UI.Button (Unity UI): the click event, serialized with its persistent calls.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Selectable
	{
		[System.Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
	}
}
