// Stand-in for UnityEngine.UI.Text (Unity UI): the string, font and size it would draw.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14;
	}
}
