/*
 * Plays building sounds: a tap sound chosen by the building's state, and the sound of the item the
 * building generates when it is stored.
 */
using President.Models;
using President.Models.Defs;

namespace President.Grid {
	public class SoundController : BuildingHandler {
		//-------------------------------------------------
		const string defaultTapSoundName = "057_tap_default";
		//-------------------------------------------------
		public override void OnTap() {
			PlayTapSound();
		}
		//-------------------------------------------------
		string GetSoundName() {
			return building.buildingModel.def.sound;
		}
		//-------------------------------------------------
		public void PlayStoreItemSound() {
			if (!GridFacade.Instance.canPlaySE)
			{
				return;
			}

			var generateItem = building.buildingModel.GetGenerateItem ();
			// A building that generates no item stays silent.
			if (generateItem != null)
				Singleton<SoundManager>.Instance.PlaySE (generateItem.soundName);
		}

		void PlayTapSound() {
			// An unfinished building plays the work sound before the canPlaySE check, so this
			// sound plays even when that check would block the others.
			if (!building.buildingModel.completed) {
				Singleton<SoundManager>.Instance.PlaySE ("058_tap_building_work");
				return;
			}

			if (!GridFacade.Instance.canPlaySE)
			{
				return;
			}
			
			// While the building is promoting, the default tap sound replaces the sound from the
			// building's def.
			if (building.buildingModel.isPromoting) {
				Singleton<SoundManager>.Instance.PlaySE (defaultTapSoundName);
			} else {
				Singleton<SoundManager>.Instance.PlaySE (GetSoundName());
			}
		}
		//-------------------------------------------------
		protected override void OnReleaseImpl() {
			
		}
		//-------------------------------------------------
	}
}
