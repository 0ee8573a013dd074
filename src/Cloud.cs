/*
 * Drives a cloud particle system. Each LateUpdate emits at the rate captured in Start only while
 * the current user's area has clouds, and clears the live particles when that rate drops to zero.
 * Every live particle is then shifted by a fixed velocity.
 */
using UnityEngine;

using President.Grid;


[ExecuteInEditMode]
public class Cloud : MonoBehaviour
{
	[SerializeField] private Vector3 velocity = new Vector3(0.0f, 0.0f, 0.0f);
	[SerializeField] private string arrivalSound;
	private ParticleSystem.Particle[] m_particles;
	private int m_lastParticleCount = 0;
    private float	m_rate = 0;

	public void Start()
	{
		// The buffer is sized to maxParticles once, so GetParticles can fill it every frame
		// without allocating.
		this.m_particles	= new ParticleSystem.Particle[particleSystem.maxParticles];
		this.m_lastParticleCount	= 0;
		this.m_rate	= this.particleSystem.emissionRate;
	}

	public void LateUpdate()
	{
		float rate = 0;
		if(GridFacade.Instance != null && GridFacade.Instance.currentUser != null &&
		   GridFacade.Instance.currentUser.area != null &&
		   GridFacade.Instance.currentUser.area.hasCloud)
		{
			rate = m_rate;
		}

		// The rate is written only when it changes, so Clear runs once on the switch to zero
		// rather than every frame.
		if (!this.particleSystem.emissionRate.Equals(rate)) {
			this.particleSystem.emissionRate	= rate;
			if (rate.Equals (0)) {
				this.particleSystem.Clear ();
			}
		}

		// 粒を移動する
		int newCount	= this.particleSystem.GetParticles(m_particles);
		this.m_lastParticleCount	= newCount;

		for(int i = 0; i < newCount; i++) {
			// Velocity is added once per frame and is not scaled by frame time.
			m_particles[i].position += velocity;
		}
		this.particleSystem.SetParticles(m_particles, newCount);
	}
}
