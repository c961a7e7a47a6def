// Stand-in for UnityEngine.GUI and Event (Unity engine): immediate-mode drawing that draws nothing; the
// current event carries the mouse in GUI coordinates (from the top left).
namespace UnityEngine
{
    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public class Event
    {
        public Vector2 mousePosition;
        public static Event current { get { return new Event { mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y) }; } }
    }
}
