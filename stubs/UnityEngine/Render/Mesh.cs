// Stand-in for UnityEngine.Mesh, MeshFilter and CombineInstance (Unity engine): a mesh keeps its vertices, triangles
// and uvs (each array replaced, never changed in place, so an Instantiate copy is independent); CombineMeshes joins
// the meshes moved by their matrices. Nothing is drawn. As in Unity, reading MeshFilter.mesh gives the filter its own
// copy of the shared mesh (a new empty mesh when there is none).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] vertices = new Vector3[0];
        int[] triangles = new int[0];
        Vector2[] uv = new Vector2[0];

        public Mesh() { name = ""; }

        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
        public void SetTriangles(int[] inTriangles, int submesh) { triangles = (int[])inTriangles.Clone(); }
        public void SetUVs(int channel, List<Vector2> uvs) { uv = uvs.ToArray(); }
        public void RecalculateBounds() { }

        public void CombineMeshes(CombineInstance[] combine)
        {
            var v = new List<Vector3>();
            var t = new List<int>();
            var u = new List<Vector2>();
            foreach (var ci in combine)
            {
                if (ci.mesh == null) continue;
                int offset = v.Count;
                v.AddRange(ci.mesh.vertices.Select(p => ci.transform.MultiplyPoint3x4(p)));
                t.AddRange(ci.mesh.triangles.Select(i => i + offset));
                u.AddRange(ci.mesh.uv.Length == ci.mesh.vertices.Length ? ci.mesh.uv : new Vector2[ci.mesh.vertices.Length]);
            }
            vertices = v.ToArray();
            triangles = t.ToArray();
            uv = u.ToArray();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        [System.NonSerialized] bool ownMesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; ownMesh = false; } }
        public Mesh mesh
        {
            get
            {
                if (!ownMesh)
                {
                    m_Mesh = m_Mesh == null ? new Mesh() : Object.Instantiate(m_Mesh);
                    ownMesh = true;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; ownMesh = true; }
        }
    }
}
