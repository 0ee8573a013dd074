/*
 * Applies the configured scale to the default time provider. A TimeProvider gets it as its
 * timeScale, while a UnityTimeProvider is only resumed when the scale is above 0.5 and paused
 * otherwise. So 1 resumes, and 0.5 or 0 pauses.
 */
using UnityEngine;

using Timers = System.Timers;

namespace President.Tutorial.Defs
{
	[SubClass(TutorialInstructionType.TIME_SCALE)]
	[Describe("タイムスケール変更(PseudoMulti用)")]
	public class TimeScaleInstruction : TutorialInstruction
	{
		[SerializableField("scale", "スケール")]
		protected float m_scale = 0;

		public override void Execute(TutorialController controller)
		{
			if(TimeProvider.defaultProvider is TimeProvider){
				(TimeProvider.defaultProvider as TimeProvider).timeScale = m_scale;

			}else if(TimeProvider.defaultProvider is UnityTimeProvider){
				var provider = TimeProvider.defaultProvider as UnityTimeProvider;
				if(m_scale > 0.5f){
					provider.Resume();
				}else{
					provider.Pause();
				}
			}
		}
	}

}
