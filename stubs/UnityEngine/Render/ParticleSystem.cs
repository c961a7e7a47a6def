// Stand-in for UnityEngine.ParticleSystem (Unity engine): emits nothing, so it holds no particles.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
        }

        public int particleCount { get { return 0; } }
        public void Play() { }
        public int GetParticles(Particle[] particles) { return 0; }
        public void SetParticles(Particle[] particles, int size) { }
    }
}
