// Stand-in for UnityEngine.UI.Image (Unity UI): the sprite it would draw.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		public Sprite sprite;
	}
}
