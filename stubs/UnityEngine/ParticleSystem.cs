// Stand-in for UnityEngine.ParticleSystem (Unity 4 API): holds the start values the scripts set; nothing is
// simulated. isPlaying follows Play, Emit counts the particles made; collision events are never raised.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public Color startColor { get; set; } = Color.white;

        public float startSize { get; set; } = 1f;

        public float startSpeed { get; set; } = 5f;

        public float startLifetime { get; set; } = 5f;

        public float emissionRate { get; set; } = 10f;

        public bool isPlaying { get; private set; }

        public int particleCount { get; private set; }

        public void Play()
        {
            this.isPlaying = true;
        }

        public void Emit(ParticleSystem.Particle particle)
        {
            this.particleCount++;
        }

        /// <summary>No collisions are simulated, so no event is ever waiting.</summary>
        public int safeCollisionEventSize
        {
            get { return 0; }
        }

        public int GetCollisionEvents(GameObject go, ParticleSystem.CollisionEvent[] collisionEvents)
        {
            return 0;
        }

        public struct Particle
        {
            public Vector3 position { get; set; }

            public Vector3 velocity { get; set; }

            public float lifetime { get; set; }

            public float startLifetime { get; set; }

            public float size { get; set; }

            public float rotation { get; set; }

            public float angularVelocity { get; set; }

            public Color32 color { get; set; }
        }

        public struct CollisionEvent
        {
            public Vector3 intersection { get; internal set; }

            public Vector3 velocity { get; internal set; }

            public Collider collider { get; internal set; }
        }
    }
}
