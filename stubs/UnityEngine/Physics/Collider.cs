// Stand-in for UnityEngine.Collider, BoxCollider and SphereCollider (Unity engine): shapes that the physics-lite
// (Physics.Simulate) treats as axis-aligned boxes in world space: transform.position plus the center scaled by
// lossyScale, the size scaled by lossyScale, rotation ignored. A sphere is the box around it.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        internal static readonly List<Collider> all = new List<Collider>();
        public bool enabled = true;
        public bool isTrigger;

        protected Collider() { all.Add(this); }

        /// <summary>
        /// attachedRigidbody is internal here, while Unity's Collider exposes it publicly; it is
        /// looked up with GetComponentInParent on each read rather than stored.
        /// </summary>
        internal Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
        internal bool Live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }
        internal abstract Vector3 LocalCenter { get; }
        internal abstract Vector3 WorldHalfSize { get; }
        internal Box WorldBox
        {
            get
            {
                var c = transform.position + Vector3.Scale(LocalCenter, transform.lossyScale);
                var h = WorldHalfSize;
                return new Box { min = c - h, max = c + h };
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 WorldHalfSize
        {
            get { var s = transform.lossyScale; return new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f; }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 WorldHalfSize
        {
            get
            {
                var s = transform.lossyScale;
                float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                return new Vector3(r, r, r);
            }
        }
    }

    // A world-space axis-aligned box.
    internal struct Box
    {
        public Vector3 min, max;
        public Vector3 center { get { return (min + max) * 0.5f; } }
        public void Shift(Vector3 d) { min += d; max += d; }
        public Box Grown(float r) { var g = new Vector3(r, r, r); return new Box { min = min - g, max = max + g }; }
        // Overlap depth along an axis (negative when apart).
        public float Overlap(Box o, int axis) { return Mathf.Min(max[axis], o.max[axis]) - Mathf.Max(min[axis], o.min[axis]); }
        public bool Penetrates(Box o, float slop) { return Overlap(o, 0) > slop && Overlap(o, 1) > slop && Overlap(o, 2) > slop; }
        public bool Touches(Box o, float gap) { return Overlap(o, 0) >= -gap && Overlap(o, 1) >= -gap && Overlap(o, 2) >= -gap; }
    }
}
