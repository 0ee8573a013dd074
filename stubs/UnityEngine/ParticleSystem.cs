// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Draws nothing. Keeps its settings and the particles emitted; particles move by their
	/// velocity and die when their lifetime runs out, worked out from Time.time when read.
	/// Continuous emission (emissionRate) is not simulated.
	/// </summary>
	public sealed class ParticleSystem : Component
	{
		/// <summary>One particle.</summary>
		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
			public float lifetime;
			public float startLifetime;
			public float size;
			public Color32 color;
		}

		[SerializeField] float m_StartSpeed = 5f;
		[SerializeField] float m_StartSize = 1f;
		[SerializeField] float m_StartLifetime = 5f;
		[SerializeField] float m_EmissionRate = 10f;
		[SerializeField] int m_MaxParticles = 1000;
		[SerializeField] float m_PlaybackSpeed = 1f;
		[SerializeField] bool m_PlayOnAwake = true;
		[SerializeField] bool m_Looping = true;
		[SerializeField] float m_Duration = 5f;
		readonly List<Particle> m_particles = new List<Particle>();
		float m_simulatedTime = -1f;
		float m_startTime = -1f;

		public float startSpeed { get { return m_StartSpeed; } set { m_StartSpeed = value; } }
		public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }
		public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
		public float emissionRate { get { return m_EmissionRate; } set { m_EmissionRate = value; } }
		public int maxParticles { get { return m_MaxParticles; } set { m_MaxParticles = value; } }
		public float playbackSpeed { get { return m_PlaybackSpeed; } set { m_PlaybackSpeed = value; } }

		/// <summary>
		/// A looping system plays from its start; a non-looping one until its duration has passed and
		/// its particles are gone. The start is the first time the system is read.
		/// </summary>
		public bool isPlaying
		{
			get
			{
				if (!m_PlayOnAwake) return false;
				Simulate();
				if (m_startTime < 0f) m_startTime = Time.time;
				return m_Looping || Time.time - m_startTime < m_Duration || m_particles.Count > 0;
			}
		}

		public void Clear()
		{
			m_particles.Clear();
		}

		void Simulate()
		{
			float now = Time.time;
			float dt = m_simulatedTime < 0f ? 0f : (now - m_simulatedTime) * m_PlaybackSpeed;
			m_simulatedTime = now;
			if (dt <= 0f) return;
			for (int i = m_particles.Count - 1; i >= 0; i--) {
				var p = m_particles[i];
				p.lifetime -= dt;
				if (p.lifetime <= 0f) {
					m_particles.RemoveAt(i);
					continue;
				}
				p.position += p.velocity * dt;
				m_particles[i] = p;
			}
		}

		void Add(Particle p)
		{
			Simulate();
			if (m_particles.Count < m_MaxParticles) m_particles.Add(p);
		}

		/// <summary>Emits count particles at the system's position, moving along its forward axis.</summary>
		public void Emit(int count)
		{
			var t = transform;
			for (int i = 0; i < count; i++) {
				Add(new Particle {
					position = t.position,
					velocity = t.forward * m_StartSpeed,
					lifetime = m_StartLifetime,
					startLifetime = m_StartLifetime,
					size = m_StartSize,
					color = new Color32(255, 255, 255, 255)
				});
			}
		}

		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color)
		{
			Add(new Particle { position = position, velocity = velocity, size = size, lifetime = lifetime, startLifetime = lifetime, color = color });
		}

		public int GetParticles(Particle[] particles)
		{
			Simulate();
			int n = Math.Min(particles.Length, m_particles.Count);
			for (int i = 0; i < n; i++) particles[i] = m_particles[i];
			return n;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			Simulate();
			m_particles.Clear();
			for (int i = 0; i < size && i < particles.Length; i++) m_particles.Add(particles[i]);
		}
	}

	/// <summary>Editor drawing; keeps the colour and matrix, draws nothing.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}
}
