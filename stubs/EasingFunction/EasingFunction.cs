// Stand-in for EasingFunction (a free easing-curve helper): each function eases from start to end as value
// runs from 0 to 1. The curves are the usual Penner-style quad, quint, back and elastic in-out shapes.
using UnityEngine;

public static class EasingFunction
{
	const float BackOvershoot = 1.70158f * 1.525f;

	public static float Linear(float start, float end, float value)
	{
		return Mathf.LerpUnclamped(start, end, value);
	}

	public static float EaseInOutQuad(float start, float end, float value)
	{
		float change = end - start;
		float t = value * 2f;
		if (t < 1f) return start + change * 0.5f * t * t;
		t -= 2f;
		return start + change * 0.5f * (2f - t * t);
	}

	public static float EaseInOutQuint(float start, float end, float value)
	{
		float change = end - start;
		float t = value * 2f;
		if (t < 1f) return start + change * 0.5f * t * t * t * t * t;
		t -= 2f;
		return start + change * 0.5f * (t * t * t * t * t + 2f);
	}

	public static float EaseInOutBack(float start, float end, float value)
	{
		float change = end - start;
		float t = value * 2f;
		if (t < 1f) return start + change * 0.5f * (t * t * ((BackOvershoot + 1f) * t - BackOvershoot));
		t -= 2f;
		return start + change * 0.5f * (t * t * ((BackOvershoot + 1f) * t + BackOvershoot) + 2f);
	}

	public static float EaseInOutElastic(float start, float end, float value)
	{
		float change = end - start;
		if (value <= 0f) return start;
		if (value >= 1f) return end;
		const float period = 0.45f;
		const float shift = period / 4f;
		float t = value * 2f - 1f;
		float wave = Mathf.Sin((t - shift) * (2f * Mathf.PI) / period);
		if (t < 0f) return start - 0.5f * change * Mathf.Pow(2f, 10f * t) * wave;
		return end + 0.5f * change * Mathf.Pow(2f, -10f * t) * wave;
	}
}
