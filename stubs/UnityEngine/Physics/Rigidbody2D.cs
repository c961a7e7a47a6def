// Stand-in for UnityEngine.Rigidbody2D (Unity engine): only the spin is simulated. Each fixed step the angular velocity
// (degrees a second, positive counter-clockwise) is damped by angularDrag and turns the transform about z; below
// 2 degrees a second for half a second the body sleeps and its angular velocity becomes 0 (Physics2D defaults).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        internal static readonly List<Rigidbody2D> all = new List<Rigidbody2D>();
        const float SleepTolerance = 2f, TimeToSleep = 0.5f;
        public float angularVelocity;
        public float angularDrag = 0.05f;
        float slowTime;

        Rigidbody2D() { all.Add(this); }

        internal void Step(float dt)
        {
            if (angularVelocity == 0) return;
            angularVelocity *= 1f / (1f + dt * angularDrag);
            transform.rotation = Quaternion.Euler(0, 0, angularVelocity * dt) * transform.rotation;
            slowTime = Mathf.Abs(angularVelocity) < SleepTolerance ? slowTime + dt : 0;
            if (slowTime >= TimeToSleep) { angularVelocity = 0; slowTime = 0; }
        }
    }
}
