/*
 * Runs the capture of a tapped animal mob. On entry it turns off the collider, marks the effect as
 * tapped, plays the mob's sound and the "caught" animation, and asks the mob controller for the
 * tap reward. The reward callback starts a coroutine that waits for the motion flag and then shows
 * the drop effects before removing the mob.
 */
using UnityEngine;
using System.Collections;
using President.Models;

namespace President.Grid
{
	public class AnimalMobCaptureState : WalkMobState
	{
		bool m_finishMotion = false;

		public AnimalMobCaptureState()
		{

		}

		public override void Enter() {
			mob.collider.enabled = false;
			mob.effect.isTap = true;
			mob.effect.SetDirty();
			Singleton<SoundManager>.I.PlaySE(mob.def.soundFile, -1f, 0f, false);
			mob.anime.Play("caught");

			// With a zero wait, the reward effect is held back only until the WaitMotion coroutine
			// resumes once.
			var waitTime = 0f;
			mob.StartCoroutine(WaitMotion(waitTime));
			Post();
		}
		
		public override void Move(float delta) {
		}

		public override void Tap() {
		}

		void Post() {
			Singleton<MobController>.I.GetAnimalTapReward(mob, ShotEffect);
		}

		void ShotEffect(ItemReward reward, bool canGet) {
			if(mob) {
				// canGet is inverted into isFull, which is passed to the star effect.
				mob.StartCoroutine(_ShotEffect(reward, !canGet));
			}
		}

		IEnumerator _ShotEffect(ItemReward reward, bool isFull) {
			
			while(!m_finishMotion) {
				yield return 0;
			}

			Vector3 pos = mob.transform.position;
			Singleton<SoundManager>.I.PlaySE("035_e_rareitem_drop", -1f, 0f, false);
			Singleton<ExpStarController>.I.AddNormalProduceStar(pos, 1, reward.item.id, true, true, isFull, true, false);
			Singleton<CollectCoinEffect>.I.ShotItem(pos, new ItemModel(reward.item, (int)reward.value));
			Singleton<MobController>.I.RemoveMob(mob, false);
		}

		IEnumerator WaitMotion(float wait) {
			yield return new WaitForSeconds(wait);
			m_finishMotion = true;
		}

		void Delete() {
			Singleton<MobController>.Instance.RemoveMob(mob, true);
		}
    }
}
