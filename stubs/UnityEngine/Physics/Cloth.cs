// Stand-in for UnityEngine.Cloth and ClothSphereColliderPair (Unity engine): plain data, the cloth is not simulated.
namespace UnityEngine
{
    public class Cloth : Component
    {
        public ClothSphereColliderPair[] sphereColliders = new ClothSphereColliderPair[0];
    }

    public struct ClothSphereColliderPair
    {
        public SphereCollider first;
        public ClothSphereColliderPair(SphereCollider a) { first = a; }
    }
}
