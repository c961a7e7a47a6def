// Stand-in for UnityEngine.UI.GridLayoutGroup (Unity UI): the cell size, spacing and column count it would lay out with.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class GridLayoutGroup : UIBehaviour
	{
		public Vector2 cellSize = new Vector2(100f, 100f);
		public Vector2 spacing = Vector2.zero;
		public int constraintCount = 2;
	}
}
