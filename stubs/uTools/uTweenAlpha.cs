// Stand-in for uTools.uTweenAlpha (uTools): tweens the alpha of the object's CanvasGroup, or else of its graphics.
using UnityEngine;
using UnityEngine.UI;

namespace uTools
{
	public class uTweenAlpha : uTweener
	{
		public float from = 1f;
		public float to = 1f;

		protected override void Sample(float factor) { SetAlpha(Mathf.LerpUnclamped(from, to, factor)); }

		public void SetCurrentValueToStart() { SetAlpha(from); }

		void SetAlpha(float alpha)
		{
			var groups = GetComponents<CanvasGroup>();
			if (groups.Length > 0)
			{
				foreach (var g in groups) g.alpha = alpha;
				return;
			}
			foreach (var g in GetComponents<Graphic>())
			{
				var c = g.color;
				c.a = alpha;
				g.color = c;
			}
		}
	}
}
