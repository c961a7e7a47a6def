// Stand-in for uTools.uTweenPosition (uTools): tweens the object's local position from..to.
using UnityEngine;

namespace uTools
{
	public class uTweenPosition : uTweener
	{
		public Vector3 from;
		public Vector3 to;

		protected override void Sample(float factor)
		{
			transform.localPosition = Vector3.LerpUnclamped(from, to, factor);
		}
	}
}
