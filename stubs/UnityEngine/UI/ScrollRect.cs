// Stand-in for UnityEngine.UI.ScrollRect (Unity UI): the horizontal scroll position (0 = left, 1 = right) kept as set.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		public float horizontalNormalizedPosition;
	}
}
