// Stand-in for UnityEngine.EventSystems.PointerEventData and IDragHandler (Unity UI): a pointer's screen position.
// No raycasting module here, so no camera pressed through.
namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position;

		public PointerEventData(EventSystem eventSystem) { }
		public Camera pressEventCamera { get { return null; } }
	}

	public interface IDragHandler
	{
		void OnDrag(PointerEventData eventData);
	}
}
