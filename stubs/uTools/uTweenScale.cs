// Stand-in for uTools.uTweenScale (uTools): tweens the object's local scale from..to.
using UnityEngine;

namespace uTools
{
	public class uTweenScale : uTweener
	{
		public Vector3 from = Vector3.one;
		public Vector3 to = Vector3.one;

		protected override void Sample(float factor)
		{
			transform.localScale = Vector3.LerpUnclamped(from, to, factor);
		}

		public void SetStartToCurrentValue() { from = transform.localScale; }
	}
}
