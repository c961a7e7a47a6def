// Stand-in for UnityEngine.TextMesh (Unity engine): keeps its text and draws nothing.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text = "";
    }
}
