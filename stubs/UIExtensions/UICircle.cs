// Stand-in for UnityEngine.UI.Extensions.UICircle (Unity UI Extensions): a circle graphic; only its colour is used.
namespace UnityEngine.UI.Extensions
{
	public class UICircle : MaskableGraphic
	{
	}
}
