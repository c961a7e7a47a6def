// Stand-in for UnityEngine.UI.Selectable (Unity UI): whether the control takes input.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}
}
