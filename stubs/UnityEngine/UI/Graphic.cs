// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic (Unity UI): colour, material (a shared blank default when
// none is set), raycast target and the RectTransform. Nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		static Material defaultMaterial;
		[SerializeField] Material m_Material;
		public Color color = Color.white;
		public bool raycastTarget = true;

		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		public virtual Material material
		{
			get
			{
				if (m_Material != null) return m_Material;
				if (defaultMaterial == null) defaultMaterial = (Material)Resources.Blank(typeof(Material), "Default UI Material");
				return defaultMaterial;
			}
			set { m_Material = value; }
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}
}
