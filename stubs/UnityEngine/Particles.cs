// Stand-in for Unity (UnityEngine): particle systems. Nothing is drawn: live particles move by
// their velocity and age each frame, and a playing system emits rate particles a second.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float startSize = 1f;
        public float startLifetime = 5f;
        public int maxParticles = 1000;
        float rate = 10f;
        bool playing = true;
        float owed;
        List<Particle> live = new List<Particle>();

        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
            public Color32 color;
            public float size;
            public float rotation;
            public float remainingLifetime;
            public float startLifetime;
        }

        public struct EmissionModule
        {
            ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            /// <summary>Particles emitted a second while the system plays.</summary>
            public float rate { get { return system.rate; } set { system.rate = value; } }
        }

        public EmissionModule emission { get { return new EmissionModule(this); } }
        public int particleCount { get { return live.Count; } }

        public void Emit(Particle particle)
        {
            if (live.Count < maxParticles) live.Add(particle);
        }

        public int GetParticles(Particle[] particles)
        {
            int count = Math.Min(particles.Length, live.Count);
            live.CopyTo(0, particles, 0, count);
            return count;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            live = new List<Particle>(particles);
            live.RemoveRange(size, particles.Length - size);
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { SetPlaying(true, withChildren); }
        /// <summary>Stops emitting; the particles alive live on.</summary>
        public void Stop(bool withChildren) { SetPlaying(false, withChildren); }

        void SetPlaying(bool value, bool withChildren)
        {
            ParticleSystem[] systems = withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this };
            foreach (ParticleSystem p in systems) p.playing = value;
        }

        public bool IsAlive() { return playing || live.Count > 0; }

        internal void Simulate(float deltaTime)
        {
            for (int i = live.Count - 1; i >= 0; i--)
            {
                Particle p = live[i];
                p.remainingLifetime -= deltaTime;
                p.position += p.velocity * deltaTime;
                if (p.remainingLifetime <= 0f) live.RemoveAt(i);
                else live[i] = p;
            }
            if (!playing) return;
            owed += rate * deltaTime;
            for (; owed >= 1f; owed -= 1f)
            {
                // Emitted particles start at the world origin with zero velocity and rotation.
                // Unity instead places and launches them from the system's shape and start speed.
                Particle p = new Particle();
                p.color = startColor;
                p.size = startSize;
                p.startLifetime = startLifetime;
                p.remainingLifetime = startLifetime;
                Emit(p);
            }
        }
    }
}
