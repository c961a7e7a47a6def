// Stand-in for UnityEngine.UI.RawImage (Unity UI): the texture it would draw.
namespace UnityEngine.UI
{
	public class RawImage : MaskableGraphic
	{
		public Texture texture;
	}
}
