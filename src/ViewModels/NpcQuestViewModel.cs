/*
 * Wraps one NPC stage for display. Reward entries are built once from the stage's win rewards, and
 * every other property reads the stage model on each access. The constructor adds handlers to the
 * two empty commands that forward to the parent panel, passing the stage's tournament or this
 * entry.
 */
using System.Collections.Generic;
using System.Linq;
using President.Grid;
using President.Models;
namespace President.ViewModels
{
	public class NpcQuestViewModel : ViewModel
	{
		// クエスト開放を行わない場合はtrueにする
		public static bool allUnlock = false;

		public Command StartNpcQuest = () => {
		};
		public Command ShowDetail = () => {
		};

		List<MissionRewardViewModel> m_rewards;
		NpcPanelViewModel m_parentModel;
		NpcStageModel m_stageModel;

		public NpcQuestViewModel (NpcPanelViewModel parentModel, NpcStageModel stageModel)
		{
			m_parentModel = parentModel;
			m_stageModel = stageModel;

			// 追加で返却がある場合はここに追加する
			List<Reward> allReward = stageModel.winRewards;

			// Materialized once here, so rewards added to the stage afterwards do not appear. Each
			// Reward becomes one MissionRewardViewModel.
			m_rewards = allReward.Select (x => new MissionRewardViewModel (x)).ToList ();

			StartNpcQuest += () => {
				m_parentModel.StartNpcQuest.SafeInvoke(m_stageModel.tournament);
			};

			ShowDetail += () => {
				m_parentModel.OnSelectedList(this);
			};
		}

		public bool enableDetail {
			get { return m_stageModel.subMissions.Count > 0 && m_stageModel.unlocked; }
		}

		/// <summary>
		/// The star flags follow the sub-mission count. With 3 sub-missions, stars 1 to 3 are true
		/// and stars 4 and 5 are false.
		/// </summary>
		public bool enableStar1 {
			get { return m_stageModel.subMissions.Count > 0; }
		}

		public bool enableStar2 {
			get { return m_stageModel.subMissions.Count > 1; }
		}

		public bool enableStar3 {
			get { return m_stageModel.subMissions.Count > 2; }
		}

		public bool enableStar4 {
			get { return m_stageModel.subMissions.Count > 3; }
		}

		public bool enableStar5 {
			get { return m_stageModel.subMissions.Count > 4; }
		}

		public List<bool> completed {
			get { return m_stageModel.subMissions.Select (x => x.completed).ToList (); }
		}

		public bool unlocked {
			get { 
				// This static switch applies to every instance, and it also feeds playScale.
				if (allUnlock) {
					return true;
				}

				return m_stageModel.unlocked;
			}
		}

		public string unlockDescription {
			get { return m_stageModel.unlockDescription; }
		}

		public bool cleared {
			get { return m_stageModel.cleared;}
		}

		public bool playScale {
			get { return unlocked && isNew; }
		}

		public bool isNew {
			get { return m_stageModel.isNew; }
		}

		public SpriteRepresentation icon {
			get { return m_stageModel.image; }
		}

		public string name {
			get { return m_stageModel.name; }
		}

		public string level {
			get { return m_stageModel.level; }
		}

		public List<MissionRewardViewModel> rewards {
			get { return m_rewards; }
		}

		public NpcStageModel stage {
			get { return m_stageModel;}
		}

	}
}
