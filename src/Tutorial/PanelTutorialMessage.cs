/*
 * Shows tutorial speech text. When asked, it also plays a talking animation on the character in
 * the given slot, which lasts until the text finishes and the voice nears its end.
 */
namespace President.Tutorial
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using President.TalkChara;
	using President.Views;

	[DontLock]
	[DontUseBlur]
	[DontLockGameUI]
	[DontLockGridInput]
	public class PanelTutorialMessage : MonoBehaviour
	{
		[SerializeField]
		private TextSpeechBox m_text;

		public bool isRight		{ get; set; }
		public bool dontWait	{ get; set; }

		public void SetPosition(Vector2 pos)
		{
			this.transform.position = pos;
		}

		public void Say(MessagePresenter presenter, string msg, TutorialController controller, int slot, bool isSpeak, float weight)
		{
			TalkerChange(presenter);

			this.m_text.SetText(msg, this.dontWait, this.isRight);

			if(isSpeak) this.Speak(controller, slot, weight);
		}

		public bool SaySkip()
		{
			// Returns false when no speech is running; otherwise skips the speech and returns
			// true.
			if(!this.m_text.isSpeech)
			{
				return false;
			}
			else
			{
				this.m_text.SkipSpeech();

				return true;
			}
		}

		private void Speak(TutorialController controller, int slot, float weight)
		{
			var chara = controller.GetCharacter(slot);
			// If the character is missing, or has no Speak layer, the animation is left untouched.
			if(chara == null)
			{
				return;
			}

			var layerIndex = chara.GetAnimationLayerIndex("Speak");
			if(!layerIndex.HasValue)
			{
				return;
			}

			chara.motionAnimator.SetBool("Idoling", false);
			chara.motionAnimator.SetLayerWeight(layerIndex.Value, weight);
			// Random.Range with ints excludes the upper bound, so the state played is EX_Speak001
			// or EX_Speak002.
			chara.motionAnimator.CrossFade("EX_Speak00" + Random.Range(1, 3), 0.2f);

			this.StartCoroutine( this.SetEndSpeak ( chara, controller.seHandle ) );
		}

		private IEnumerator SetEndSpeak(Character chara, SEHandle seHandle)
		{
			while(this.m_text.isSpeech)
			{
				yield return null;
			}

			// Waits until the voice reaches 90% of its play time or stops playing; a null handle
			// skips this wait.
			while(true)
			{
				if(seHandle == null) break;
				var sound = Singleton<SoundManager>.Instance.GetPlayingSE( (int)seHandle );
				if(sound != null && sound.Object != null)
				{
					var rate = sound.GetPlayTimeRate();
					if(rate > 0.9f) break;
					yield return null;
				}
				else
				{
					break;
				}
				
			}

			// Returns the character to idle once both the text and the voice are done.
			chara.motionAnimator.SetBool("Idoling", true);
		}

		public void TalkerChange(MessagePresenter presenter)
		{
		}
	}
}
