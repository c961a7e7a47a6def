// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer and LineRenderer (Unity engine):
// they keep their values and draw nothing. As in Unity, reading `material` gives the renderer its own copy of the
// shared material the first time. A renderer added blank gets a blank material.
using System;

namespace UnityEngine
{
    public abstract class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        [SerializeField] Material m_Material;
        [NonSerialized] bool ownMaterial;

        public Material sharedMaterial
        {
            get { return m_Material ?? (m_Material = Material.Blank("Default-Material")); }
            set { m_Material = value; ownMaterial = false; }
        }
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    var copy = Object.Instantiate(sharedMaterial);
                    copy.name = sharedMaterial.name + " (Instance)";
                    m_Material = copy;
                    ownMaterial = true;
                }
                return m_Material;
            }
            set { m_Material = value; ownMaterial = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
        public void SetPositions(Vector3[] points) { Array.Copy(points, positions, Mathf.Min(points.Length, positions.Length)); }
    }
}
