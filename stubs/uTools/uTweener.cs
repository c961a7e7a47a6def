// Stand-in for uTools' tween base and PlayDirection (uTools, a uGUI tween library): a tween runs while enabled,
// moving its factor between 0 and 1 by delta time / duration in its direction (unscaled time unless
// ignoreTimeScale is off, so it also runs while the game is paused) and applying the lerp of from..to.
// A Once tween stops itself at the end; Loop starts over; PingPong turns back. A zero duration jumps to the end.
using UnityEngine;

namespace uTools
{
	public enum PlayDirection { Reverse = -1, Toggle = 0, Forward = 1 }
	public enum LoopStyle { Once, Loop, PingPong }

	public abstract class uTweener : MonoBehaviour
	{
		public float duration = 1f;
		public LoopStyle loopStyle = LoopStyle.Once;
		public bool ignoreTimeScale = true;
		float factor;
		int direction = 1;

		protected abstract void Sample(float factor);

		public void Play() { Play(PlayDirection.Forward); }
		public void Play(PlayDirection dir)
		{
			if (dir == PlayDirection.Toggle) direction = factor > 0f ? -direction : 1;
			else direction = (int)dir;
			enabled = true;
			if (duration <= 0f) Advance(0f);
		}
		public void Toggle() { Play(PlayDirection.Toggle); }

		void Update()
		{
			Advance(ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
		}

		void Advance(float dt)
		{
			factor = duration > 0f ? factor + direction * dt / duration : (direction > 0 ? 1f : 0f);
			if (loopStyle == LoopStyle.Loop && (factor > 1f || factor < 0f))
				factor -= Mathf.Floor(factor);
			else if (loopStyle == LoopStyle.PingPong && (factor > 1f || factor < 0f))
			{
				factor = factor > 1f ? 2f - factor : -factor;
				direction = -direction;
			}
			else if (loopStyle == LoopStyle.Once && (direction > 0 ? factor >= 1f : factor <= 0f))
			{
				factor = Mathf.Clamp01(factor);
				Sample(factor);
				enabled = false;
				return;
			}
			Sample(factor);
		}
	}
}
