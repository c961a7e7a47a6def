// Stand-in for UnityEngine.RectTransformUtility (Unity UI module): a screen point turned into a point in a
// RectTransform's own plane. Without a camera (an overlay canvas) the screen point is taken as a world point.
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Ray ray = cam == null ? new Ray(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - 100f), Vector3.forward) : cam.ScreenPointToRay(screenPoint);
			Vector3 normal = rect.rotation * Vector3.forward;
			float facing = Vector3.Dot(normal, ray.direction);
			if (Mathf.Abs(facing) < 1e-6f) return false;
			float distance = Vector3.Dot(normal, rect.position - ray.origin) / facing;
			if (distance < 0f) return false;
			localPoint = rect.InverseTransformPoint(ray.GetPoint(distance));
			return true;
		}
	}
}
