// Stand-in for the Unity engine (UnityEngine): ParticleSystem. Nothing is drawn; particles are counted as they are emitted and age with game time.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position, velocity;
            public float startLifetime, remainingLifetime;
        }

        readonly List<Particle> m_Particles = new List<Particle>();
        float m_LastUpdate = -1f, m_EmitDebt;
        bool m_Playing = true;

        /// <summary>Particles emitted per second while playing with emission enabled.</summary>
        public float emissionRate = 10f;
        public float startLifetime = 5f;
        /// <summary>As Unity's default, no more particles than this live at once; emission waits below it.</summary>
        public int maxParticles = 1000;
        public bool enableEmission { get; set; } = true;

        public int particleCount { get { Advance(); return m_Particles.Count; } }

        /// <summary>Ages the particles by the game time since the last look, emitting at emissionRate meanwhile.</summary>
        void Advance()
        {
            float now = Time.time;
            float dt = m_LastUpdate < 0f ? 0f : now - m_LastUpdate;
            m_LastUpdate = now;
            if (dt <= 0f) return;
            for (int i = m_Particles.Count - 1; i >= 0; i--)
            {
                var p = m_Particles[i];
                p.remainingLifetime -= dt;
                p.position += p.velocity * dt;
                if (p.remainingLifetime <= 0f) m_Particles.RemoveAt(i); else m_Particles[i] = p;
            }
            if (m_Playing && enableEmission)
            {
                m_EmitDebt += emissionRate * dt;
                int n = (int)m_EmitDebt;
                m_EmitDebt -= n;
                Spawn(n);
            }
        }

        void Spawn(int count)
        {
            Vector3 at = transform.position;
            for (int i = 0; i < count && m_Particles.Count < maxParticles; i++)
                m_Particles.Add(new Particle { position = at, startLifetime = startLifetime, remainingLifetime = startLifetime });
        }

        IEnumerable<ParticleSystem> Systems(bool withChildren) =>
            withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

        public void Emit(int count) { Advance(); Spawn(count); }

        public void Play(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren)) { ps.Advance(); ps.m_Playing = true; }
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var ps in Systems(withChildren))
            {
                ps.Advance();
                ps.m_Playing = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) ps.m_Particles.Clear();
            }
        }

        public void Clear(bool withChildren = true) { foreach (var ps in Systems(withChildren)) { ps.Advance(); ps.m_Particles.Clear(); } }

        /// <summary>Copies the live particles into the array; returns how many were copied.</summary>
        public int GetParticles(Particle[] particles)
        {
            Advance();
            int n = System.Math.Min(particles.Length, m_Particles.Count);
            for (int i = 0; i < n; i++) particles[i] = m_Particles[i];
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            Advance();
            m_Particles.Clear();
            for (int i = 0; i < size && i < particles.Length; i++) m_Particles.Add(particles[i]);
        }
    }
}
