// Stand-in for UnityEngine.Collision and ContactPoint (Unity engine): what OnCollisionEnter receives from the
// physics-lite: the other collider, one contact point (middle of the overlap; normal points from the other toward
// the receiver) and the relative velocity just before the contact.
namespace UnityEngine
{
    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider otherCollider;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;
        public Vector3 relativeVelocity;
    }
}
