/*
 * Pulls coin particles toward a goal building and reacts when coins arrive. LateUpdate first finds
 * the current user's building whose buildingId matches GoalBuildingId. It then moves each particle
 * toward that building's position plus GoalOffset by an amount shaped by CollectAnimation over the
 * particle's age. A drop in the number of moving particles since the last frame plays SoundName
 * and the building's collect animation.
 */
using UnityEngine;

using System.Linq;

using President.Models;
using President.Grid;

public class CoinGrid : MonoBehaviour {

	[SerializeField]
	private Vector3 GoalOffset = Vector3.zero;
	
	[SerializeField]
	private int	GoalBuildingId;

	private Building	building;

    [SerializeField]
    private Animator Highlight;
	
	[SerializeField]
	private float CollectDuration = 0.3f;
	
	[SerializeField]
	private string	SoundName;
	
	[SerializeField]
	private AnimationCurve CollectAnimation;
	
	[SerializeField]
	private AnimationCurve ScaleUpAnimation;
	
	[SerializeField]
	private float ScaleUpAnimationDuration;
	
	private ParticleSystem.Particle[]	particles;
	
	private int lastCount;
	
	public void Start()
	{
		particles = new ParticleSystem.Particle[this.particleSystem.maxParticles];
	}
	
	private void LateUpdate()
	{
		// The lookup repeats each frame until both a user and a matching building exist, and
		// nothing moves before that.
		if(building == null) {

			UserModel user = GridFacade.Instance.currentUser; 
			if(user == null) return;
			
			building = GridFacade.Instance.buildings.FirstOrDefault(x => x.buildingModel.user.id == user.id && x.buildingModel.buildingId == this.GoalBuildingId);
			if(building == null) return;
		}

		Transform goalTransform = building.transform;

		int count	= particleSystem.GetParticles(particles);
		
		int currentCount = count;
		Vector3 goalOffseted = goalTransform.position + GoalOffset;
		for(int i = 0; i < count; ++i)
		{
			if(particles[i].velocity == Vector3.zero)
			{
				// 速度が0は新しく出現したCoin粒子。初速を与える（こうしないと処理されない）
				particles[i].velocity = Vector3.up * 0.01f;
				// Just-spawned particles are left out of currentCount this frame, so a spawn is
				// never read as an arrival.
				--currentCount;
			}
			
			// This is the particle's age from 0 at spawn to 1 at death; a remaining lifetime of
			// 0.3 out of 1.2 gives 0.75.
			float time	= (1 - particles[i].lifetime / particles[i].startLifetime);

			time = CollectAnimation.Evaluate(time);
			// The lerp starts from the current position each frame, so the approach compounds over
			// frames instead of following a fixed path from the spawn point.
			particles[i].position	= Vector3.Lerp(
				particles[i].position, 
				goalOffseted, 
				time);
		}
		
		particleSystem.SetParticles(particles, count);
		
		// Fewer moving particles than last frame means some expired, which counts as coins
		// arriving.
		if(currentCount < lastCount){
			Singleton<SoundManager>.Instance.PlaySE(SoundName);
			building.GetComponent<BuildingAnimationPlayer>().PlayCollectItemAnimation();
		}
		lastCount = currentCount;
	}

}
