// Stand-in for UnityEngine.Rigidbody and ForceMode (Unity engine): a body that Physics.Simulate moves every fixed step
// (gravity, drag, velocity, collisions with the colliders on it and its children). Forces wait for the next step, as in
// Unity. Rotation is not simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        internal static readonly List<Rigidbody> all = new List<Rigidbody>();
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        [SerializeField] bool kinematic;
        [NonSerialized] public Vector3 velocity;
        // Velocity change per second (forces) and at once (impulses), applied at the next physics step.
        internal Vector3 pendingAcceleration, pendingVelocityChange;

        Rigidbody() { all.Add(this); }

        public bool isKinematic
        {
            get { return kinematic; }
            set { kinematic = value; if (value) velocity = Vector3.zero; }
        }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: pendingAcceleration += force / mass; break;
                case ForceMode.Acceleration: pendingAcceleration += force; break;
                case ForceMode.Impulse: pendingVelocityChange += force / mass; break;
                case ForceMode.VelocityChange: pendingVelocityChange += force; break;
            }
        }
        public void AddTorque(Vector3 torque) { }
        public void MovePosition(Vector3 position) { transform.position = position; }
    }
}
