// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI): the scene's event system, current while enabled,
// and the selected object (Unity selects a button when it is clicked; here whoever plays the click sets it).
// There is no UI raycasting: the pointer is never over a UI object (the host plays UI clicks by calling their handlers).
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static EventSystem currentSystem;
		GameObject selected;

		public static EventSystem current { get { return currentSystem; } }
		public GameObject currentSelectedGameObject { get { return selected; } }
		public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }
		public bool IsPointerOverGameObject() { return false; }

		void OnEnable() { currentSystem = this; }
		void OnDisable() { if (currentSystem == this) currentSystem = null; }
	}
}
