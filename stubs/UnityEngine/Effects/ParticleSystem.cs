// Stand-in for Unity's ParticleSystem, its renderer and AnimationCurve: plain records of what the game sets; nothing is simulated or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Records the settings the game writes to particle systems and their modules, without
    /// simulating or drawing any particles.
    /// </summary>
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        float speed = 5, size = 1, simulationSpeed = 1, radius = 1, rate = 10, limit = 1;
        Vector3 shapeScale = Vector3.one;
        MinMaxCurve lifetime = 5, limitY = new MinMaxCurve { curve = new AnimationCurve() };
        readonly List<Burst> bursts = new List<Burst>();

        public bool isPlaying { get; private set; }
        public Color startColor { get; set; } = Color.white;
        public float startSpeed { get => speed; set => speed = value; }
        public void Play() { foreach (var p in GetComponentsInChildren<ParticleSystem>()) p.isPlaying = true; }
        public void Stop() { foreach (var p in GetComponentsInChildren<ParticleSystem>()) p.isPlaying = false; }
        /// <summary>
        /// The body is empty, so nothing advances or restarts. Unity's Simulate fast-forwards the
        /// system by t seconds.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart) { }

        public MainModule main => new MainModule { ps = this };
        public ShapeModule shape => new ShapeModule { ps = this };
        public EmissionModule emission => new EmissionModule { ps = this };
        public LimitVelocityOverLifetimeModule limitVelocityOverLifetime => new LimitVelocityOverLifetimeModule { ps = this };

        public struct MainModule
        {
            internal ParticleSystem ps;
            public MinMaxCurve startLifetime { get => ps.lifetime; set => ps.lifetime = value; }
            public float simulationSpeed { get => ps.simulationSpeed; set => ps.simulationSpeed = value; }
            public float startSpeedMultiplier { get => ps.speed; set => ps.speed = value; }
            /// <summary>
            /// Only constantMax is kept, so constantMin and any curve are dropped, unlike Unity,
            /// which keeps the whole MinMaxCurve.
            /// </summary>
            public MinMaxCurve startSize { get => ps.size; set => ps.size = value.constantMax; }
        }
        public struct ShapeModule
        {
            internal ParticleSystem ps;
            public float radius { get => ps.radius; set => ps.radius = value; }
            public Vector3 scale { get => ps.shapeScale; set => ps.shapeScale = value; }
        }
        public struct EmissionModule
        {
            internal ParticleSystem ps;
            public float rateOverTimeMultiplier { get => ps.rate; set => ps.rate = value; }
            public Burst GetBurst(int index) => index < ps.bursts.Count ? ps.bursts[index] : default(Burst);
            public void SetBurst(int index, Burst burst) { while (ps.bursts.Count <= index) ps.bursts.Add(default(Burst)); ps.bursts[index] = burst; }
        }
        public struct LimitVelocityOverLifetimeModule
        {
            internal ParticleSystem ps;
            public MinMaxCurve limitY { get => ps.limitY; set => ps.limitY = value; }
            public float limitMultiplier { get => ps.limit; set => ps.limit = value; }
        }
        public struct Burst
        {
            public float time; public short minCount, maxCount; public int cycleCount;
            public Burst(float time, short count) { this.time = time; minCount = maxCount = count; cycleCount = 1; }
        }
        public struct MinMaxCurve
        {
            public float constantMin, constantMax;
            public AnimationCurve curve;
            public static implicit operator MinMaxCurve(float v) => new MinMaxCurve { constantMin = v, constantMax = v };
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
    }
    public sealed class ParticleSystemRenderer : Renderer { }

    public class AnimationCurve
    {
        readonly List<Vector2> keys = new List<Vector2>();
        /// <summary>
        /// Every key is appended, and its index is returned. Unity inserts keys in time order and
        /// returns -1 when a key already exists at that time.
        /// </summary>
        public int AddKey(float time, float value) { keys.Add(new Vector2(time, value)); return keys.Count - 1; }
    }
}
