/*
 * Plays the level-up sequence for one LevelDef, then returns to InGameState. EnterImpl locks input
 * and force-unlocks the coin, BCOIN and gold displays when the level has a mission. It also hides
 * the construct button if it is showing, then starts Process. LeaveImpl undoes only what the flags
 * say EnterImpl changed. Process creates a hidden character, plays the jingle and marks the
 * level's store buildings as new. It then shows the level-up panel and may ask for a store review
 * before leaving.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using President.Grid;
using President.Models;
using President.Models.Defs;
using President.TalkChara;
using President.Tutorial;

namespace President.App.MainStates
{
	public class LevelUpState : PlayingState
	{
		PlayerLevelupPanel         panel                      = null;
		LevelDef                   m_level;
		/// <summary>
		/// Seconds between pushing the sound state and playing the jingle; the matching Pop is
		/// scheduled at a fixed 4 seconds.
		/// </summary>
		float                      m_delaySound               = 0.8f;
		Character                  character                  = null;
		bool                       isHideConstructButton      = false;
		bool                       isForceUnlock              = false;
		bool                       m_reviewed                 = false;

		public LevelUpState()
		{
		}

		public void Setup(LevelDef level)
		{
			this.m_level = level;
		}

		protected override void EnterImpl()
		{
			base.EnterImpl();

			// A nonzero missionId is the only thing that sets isForceUnlock, and LeaveImpl reads
			// the flag again to undo the unlock.
			if (this.m_level.missionId != 0)
			{
				this.isForceUnlock = true;
			}

			if (this.isForceUnlock)
			{
				GameUI.Instance.LockInput();
				GameUI.Instance.GetVisibilityController(GameUIElement.Behaviour.COIN).forceUnlocked	= true;
				GameUI.Instance.GetVisibilityController(GameUIElement.Behaviour.BCOIN).forceUnlocked	= true;
				GameUI.Instance.GetVisibilityController(GameUIElement.Behaviour.GOLD).forceUnlocked	= true;
			}

			// Recording that this state hid the button lets LeaveImpl show it again only in that
			// case.
			if (GameUI.Instance.ConstructButton.gameObject.activeSelf == true)
			{
				GameUI.Instance.ConstructButton.gameObject.SetActive(false);
				this.isHideConstructButton = true;
			}

			base.StartCoroutine(this.Process());
		}

		protected override void LeaveImpl()
		{
			Session.current.user.UpdateEffectiveLevel();

			if (this.isHideConstructButton)
			{
				GameUI.Instance.ConstructButton.gameObject.SetActive(true);
			}

			// Slot 100 is the same id that Process passed to CreateCharacter.
			SingletonBehaviour<TutorialController>.Instance.DestroyCharacter(100);

			base.LeaveImpl();

			if (this.isForceUnlock)
			{
				GameUI.Instance.UnlockInput();
				GameUI.Instance.GetVisibilityController(GameUIElement.Behaviour.COIN).forceUnlocked	= false;
				GameUI.Instance.GetVisibilityController(GameUIElement.Behaviour.BCOIN).forceUnlocked	= false;
				GameUI.Instance.GetVisibilityController(GameUIElement.Behaviour.GOLD).forceUnlocked	= false;
			}
		}

		IEnumerator Process()
		{
			bool isCompleteCharacterCreate = false;
			SingletonBehaviour<TutorialController>.Instance.CreateCharacter((MessagePresenter)this.m_level.person, 100, (Character c) =>
			{
				// この範囲はインスタンスを生成した時に通る
				this.character = c;
				this.character.gameObject.SetActive(false);
				isCompleteCharacterCreate = true;
			});

			// CreateCharacter reports completion only through its callback, so the coroutine polls
			// a local flag once per frame until the callback fires.
			while(isCompleteCharacterCreate == false)
			{
				yield return null;
			}

			SoundManager.I.Push();

			manager.InvokeAfterSeconds(this.m_delaySound, () =>
			{
				SoundManager.I.PlaySE("006_jingle_city_rankup");
			});

			var newBuildings = StoreBuildingDef.Get(this.m_level).Cast<IStoreItem>();
			SingletonBehaviour<Main>.Instance.playerPrefsModel.newStoreItems.Reset(newBuildings);

			manager.InvokeAfterSeconds(4.0f, () =>
			{
				SoundManager.I.Pop();
			});

			SingletonBehaviour<LayerManager>.Instance.Push<LayerManager.GUI>();

			this.panel = GameUI.Instance.ShowPlayerLevelup(this.m_level, this.character);

			// Waits frame by frame while the panel reference still evaluates as true, that is,
			// until the level-up panel is gone.
			while (this.panel)
			{
				yield return 0;
			}

			if (ShouldShowReview())
			{
				Panel reviewPanel = GameUI.Instance.ShowReviewPanel(
					"review",
					AcceptReview,
					LaterReview,
					NeverReview);
				this.panels.Manage(reviewPanel);

				// Each of the three review callbacks sets m_reviewed, so any choice the player
				// makes ends this wait.
				while (!m_reviewed)
				{
					yield return 0;
				}

				this.panels.Hide(reviewPanel);
			}

			// Pops the GUI layer pushed before the level-up panel, after any review panel has been
			// hidden.
			SingletonBehaviour<LayerManager>.Instance.Pop();

			this.Enter<InGameState>();
		}

		void AcceptReview()
		{
			// Saving dontShowReview makes ShouldShowReview return false on every later level-up.
			SingletonBehaviour<Main>.Instance.playerPrefsModel.dontShowReview = true;
			SingletonBehaviour<Main>.Instance.playerPrefsModel.Save();
			Application.OpenURL(Env.StoreUrl);
			m_reviewed = true;
		}

		void LaterReview()
		{
			m_reviewed = true;
		}

		void NeverReview()
		{
			SingletonBehaviour<Main>.Instance.playerPrefsModel.dontShowReview = true;
			SingletonBehaviour<Main>.Instance.playerPrefsModel.Save();
			m_reviewed = true;
		}

		/// <summary>
		/// レビュー依頼対象のレベルに達していたら、レビュー依頼画面を表示する
		/// </summary>
		/// <returns></returns>
		bool ShouldShowReview()
		{
			if (SingletonBehaviour<Main>.Instance.playerPrefsModel.dontShowReview )
			{
				return false;
			}

			// Example: if requestReviewLevel holds 5 and 10, reaching level 10 asks for a review
			// and level 7 does not.
			return ConstantsDef.Instance.requestReviewLevel.Any(x => { return x == m_level.value; });
		}

		private string GetCharacterPath(MessagePresenter mp)
		{
			switch (mp)
			{
			case MessagePresenter.PENNY:  return "Elizabeth_test";
			case MessagePresenter.TALKMAN:  return "Talkman";
			case MessagePresenter.BILLBANKS:  return "BB";
			}
			return string.Empty;
		}
	}
}
