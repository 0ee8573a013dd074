/*
 * Keeps coin particles from moving along z by zeroing their z velocity each frame. If a halo
 * prefab is set, one instance follows the first particle and is hidden once no particles remain.
 * HaloSetActive lets other code show or hide that halo.
 */
using UnityEngine;

public class Coin : MonoBehaviour {

	private ParticleSystem.Particle[]	particles;
	
	[SerializeField]
	private GameObject Halo;
	
	private GameObject m_halo;
	
	private void Awake()
	{
		if(Halo)
		{
			// The halo is created once, parented to this object, rotated 90 degrees about x and
			// starts hidden until HaloSetActive shows it.
			m_halo = UnityUtils.Instantiate<GameObject>(Halo);
			this.m_halo.transform.parent = this.transform;
			this.m_halo.transform.localScale = Vector3.one;
			this.m_halo.transform.localRotation = Quaternion.Euler(90, 0, 0);
			this.m_halo.SetActive(false);
		}
	}
	
    private void Start()
    {
		particles = new ParticleSystem.Particle[this.particleSystem.maxParticles];
    }
	
	private void LateUpdate()
	{
		int count	= particleSystem.GetParticles(particles);
		
		for(int i = 0; i < count; ++i)
		{
			// 動きに関係する値を0にしておく
			Vector3 vel = particles[i].velocity;
			vel.z = 0.0f;
			particles[i].velocity = vel;
			
			if(m_halo && i == 0){
				// 先頭のCoin（最も下にある）にHaloをくっつける
				this.m_halo.transform.position = particles[0].position + new Vector3(0,0,10);
			}
		}
		
		particleSystem.SetParticles(particles, count);

		if(m_halo && count <= 0){
			// Coinが集まりきったら非表示にする
			this.m_halo.SetActive(false);
		}

		
	}

	public void HaloSetActive(bool active)
	{
		if(m_halo)
			m_halo.SetActive(active);
	}

}
