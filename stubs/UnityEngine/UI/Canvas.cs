// Stand-in for UnityEngine.Canvas and UnityEngine.CanvasGroup (Unity UI module): a canvas root, and a group's alpha.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}
