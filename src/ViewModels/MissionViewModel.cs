/*
 * Turns a mission model and its user into bindable state for a mission detail view. The
 * constructor builds child view models for completion conditions, deliveries and rewards, and
 * wires their events back here. Picking a condition stores it in selectedCondition before
 * OnSelectCondition or OnSelectIsBought fires. A delivery either asks for confirmation and hands
 * items over through the user, or alerts with the shortfall. The new, normal and construction
 * flags all come from GetCondition. Accept, Collect and FinishSpeech mark the view dirty so it
 * refreshes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using President.Models;
using President.Models.Defs;

namespace President.ViewModels
{
	public class MissionViewModel : ViewModel
	{
		private MissionModel m_model;
		private UserModel m_user;
		/// <summary>
		/// Raw flag only: isNew reports NEW only when GetCondition has not already chosen CLEAR or
		/// CONSTRUCTION.
		/// </summary>
		private bool m_isNew;

		public Command OnSelect;
		public Command OnSelectIsBought;
		public Command OnSelectCondition;
		public Command OnAccept;
		public Command OnDecline;
		public Command OnClose;
		public Command OnBack;
		public Command OnCollect;
		public Command OnSpeechFinished;
		public Action<MissionModel> OnMissionClear;

		public MissionViewModel(UserModel user, MissionModel model, MissionListViewModel parent) : base(parent)
		{
			// Commands start as empty delegates so the handlers appended later with += and the
			// Invoke in Open always have a target.
			OnSelect = () => { };

			OnSelectIsBought = () => { };

			OnAccept = () =>
			{
			};

			OnDecline = () =>
			{
			};

			OnClose = () => {};

			OnBack = () => { };

			OnCollect = () => { };

			OnSpeechFinished = () =>
			{
			};

			OnMissionClear = (x) =>
			{
			};

			OnSpeechFinished += FinishSpeech;

			// Set before the child lists are built, because def reads m_model.def.
			m_model = model;
			m_user = user;

			// A mission that has not started begins as new; this setter writes m_isNew.
			isNew = !model.started;
			isPush = true;

			conditions = model.def.completeConditions.Select(x => new MissionConditionViewModel(m_model, x, this)).ToList();
			deliveries = def.items.Select(x => new MissionDeliveryViewModel(m_model, x, user)).ToList();

			foreach (var item in conditions)
			{
				// Each closure captures its own local, so a handler records the condition it was
				// attached to.
				var vm = item;
				item.OnSelect += () =>
				{
					selectedCondition = vm;
					OnSelectCondition.SafeInvoke();
				};

				item.OnSelectIsBought += () =>
				{
					selectedCondition = vm;
					OnSelectIsBought.SafeInvoke();
				};
			}

			foreach (var item in deliveries)
			{
				var delivery = item;
				item.OnDelivery += () =>
				{
					var confirm = GameString.GetString(Message.Common_msg.MISSION_DELIVERY_CONFIRM);
					var handOverModel= delivery.delivery;
					
					// On confirm, the user hands the items over, the clear jingle plays if that
					// finished the mission, and the view is marked dirty.
					if(user.IsPayable(handOverModel))
					{
						var msg = string.Format(confirm, handOverModel.item.name, handOverModel.count);
						GameUI.Instance.ShowConfirmPanel(msg, ()=>
						{
							user.delivery(model, handOverModel);

							// Read after the handover, so the jingle plays only when this delivery
							// completes the mission.
							if(isCompleted)
							{
								Singleton<SoundManager>.Instance.PlaySEFadeBGM("007_jingle_quest_clear", 3f);
							}

							SetDirty ();
						}, () => { });
					}
					else
					{
						var handOverItem = user.items.Get(handOverModel.item);
						// Shortfall shown in the alert: if 5 are needed and 2 are held, it shows
						// 3; if none are held, it shows the full 5.
						var count = handOverModel.count - (handOverItem == null ? 0 : handOverItem.count);
						GameUI.Instance.ShowAlertDialog(string.Format(GameString.GetString(Message.Common_msg.MISSION_DELIVERY_LESS_ALERT),
							handOverModel.item.name, count), ()=>
						{
								
						});
					}
				};
			}

			rewards = def.rewards.Select(x => new MissionRewardViewModel(x)).ToList();

			// Appended after the empty starting delegates, so invoking OnAccept or OnCollect runs
			// these.
			OnAccept += Accept;

			OnCollect += Collect;
		}

		public MissionModel model
		{
			get { return m_model; }
		}

		public MissionConditionViewModel selectedCondition
		{
			get;
			private set;
		}

		public List<MissionConditionViewModel> conditions { get; private set; }
		public List<MissionRewardViewModel> rewards { get; private set; }
		public List<MissionDeliveryViewModel> deliveries { get; private set; }

		public MissionDef def
		{
			get { return m_model.def; }
		}

		public int rewardCount
		{
			get { return rewards.Count; }
		}

		/// <summary>
		/// True when the list has at least that many entries; with 2 rewards, isReward1 and
		/// isReward2 are true and isReward3 is false.
		/// </summary>
		public bool isReward1
		{
			get { return 0 < rewards.Count; }
		}

		public bool isReward2
		{
			get { return 1 < rewards.Count; }
		}

		public bool isReward3
		{
			get { return 2 < rewards.Count; }
		}

		public bool isReward4
		{
			get { return 3 < rewards.Count; }
		}

		/// <summary>
		/// Slot accessors return null rather than throw when the list is shorter than the slot.
		/// </summary>
		public ViewModel reward1
		{
			get
			{
				if (rewards.Count <= 0)
				{
					return null;
				}

				return rewards[0];
			}
		}

		public ViewModel reward2
		{
			get
			{
				if (rewards.Count <= 1)
				{
					return null;
				}

				return rewards[1];
			}
		}

		public ViewModel reward3
		{
			get
			{
			    if (rewards.Count <= 2)
			    {
			        return null;
			    }

			    return rewards[2];
			}
		}

		public ViewModel reward4
		{
			get
			{
			    if (rewards.Count <= 3)
			    {
			        return null;
			    }

			    return rewards[3];
			}
		}

		/// <summary>
		/// Time-limited missions show neither the positive nor the negative balloon.
		/// </summary>
		public bool isPositive
		{
			get { return isLimited == false && m_model.def.balloonType == FeelingType.POSITIVE; }
		}

		public bool isNegative
		{
			get { return isLimited == false && m_model.def.balloonType == FeelingType.NEGATIVE; }
		}

		public bool isLimited
		{
			get { return 0 < m_model.def.timeLimit; }
		}

		enum Condition
		{
			NORMAL,
			NEW,
			CLEAR,
			CONSTRUCTION,
		}

		/// <summary>
		/// Checks run in priority order: CLEAR, then CONSTRUCTION, then NEW, then NORMAL.
		/// CONSTRUCTION applies when every condition is achieved or bought and there are no
		/// deliveries. An empty conditions list passes that test. So a new mission with no
		/// conditions and no deliveries reports CONSTRUCTION, not NEW.
		/// </summary>
		Condition GetCondition()
		{
			if(isCompleted || isReadyForFinish)
			{
				return Condition.CLEAR;
			}

			if(conditions.All(cond => cond.achieved || cond.AlreadyBought()) && deliveries.Any() == false)
			{
				return Condition.CONSTRUCTION;
			}

			if(m_isNew)
			{
				return Condition.NEW;
			}

			return Condition.NORMAL;
		}

		public bool isNew
		{
			get { return GetCondition() == Condition.NEW; }
			set { m_isNew = value; }
		}

		public bool isNormal
		{
			get { return GetCondition() == Condition.NORMAL; }
		}

		public bool isConstruction
		{
			get { return GetCondition() == Condition.CONSTRUCTION; }
		}

		/// <summary>
		/// False once completed; otherwise true as soon as any condition is achieved or bought, or
		/// any delivery is achieved.
		/// </summary>
		public bool isInProgress
		{
			get
			{
				if (m_model.completed)
				{
					return false;
				}

				return conditions.Any(cond => cond.achieved || cond.AlreadyBought()) ||
					deliveries.Any(deli => deli.achieved);
			}
		}

		public bool isSpeeching { get; set; }

		public bool isSpecial
		{
			get { return false; }
		}

		/// <summary>
		/// Also true while the mission is only ready for finishing, not yet marked completed.
		/// </summary>
		public bool isCompleted
		{
			get
			{
				return m_model != null && (m_model.isReadyForFinish || m_model.completed);
			}
		}

		public bool isReadyForFinish
		{
			get
			{
				return m_model != null && m_model.isReadyForFinish;
			}
		}

		public SpriteRepresentation icon
		{
			get { return def.GetIcon(); }
		}

		public string name
		{
			get { return def.name; }
		}

		public string description
		{
			get { return isCompleted ? def.completedDescription : def.description; }
		}

		public TimeSpan timeLimit
		{
			get { return new TimeSpan(); }
		}

		public bool isPush { get; set; }

		/// <summary>
		/// A mission ready to finish loses its new flag, is finished through the user's mission
		/// list and plays the clear jingle. Otherwise only the tap sound plays. Either way the user
		/// is marked dirty before OnSelect fires.
		/// </summary>
		public void Open()
		{
			if (model.isReadyForFinish)
			{
				isNew = false;
				m_user.missions.TryFinish();
				Singleton<SoundManager>.Instance.PlaySEFadeBGM("007_jingle_quest_clear", 3f);
			}
			else
			{
				Singleton<SoundManager>.Instance.PlaySE("108_tap_quest_detail", -1f, 0f, false);
			}

			m_user.SetDirty(false, false);

			OnSelect.Invoke();
		}
		
		public ViewModel condition1
		{
			get
			{
				if (conditions.Any() == false)
				{
					return null;
				}
				return conditions[0];
			}
		}

		public ViewModel condition2
		{
			get
			{
				if (conditions.Count() <= 1)
				{
					return null;
				}
				return conditions[1];
			}
		}

		public ViewModel condition3
		{
			get
			{
				if (conditions.Count() <= 2)
				{
					return null;
				}
				return conditions[2];
			}
		}

		public ViewModel delivery1
		{
			get
			{
				if(deliveries.Any() == false)
				{
					return null;
				}
				return deliveries[0];
			}
		}

		public ViewModel delivery2
		{
			get
			{
				if(deliveries.Count() <= 1)
				{
					return null;
				}
				return deliveries[1];
			}
		}

		public ViewModel delivery3
		{
			get
			{
				if (deliveries.Count() <= 2)
				{
					return null;
				}
				return deliveries[2];
			}
		}

		/// <summary>
		/// A DummyMissionModel is never started. A real one is started on the user, then this view
		/// and each condition are marked dirty.
		/// </summary>
		private void Accept()
		{
			if(m_model is DummyMissionModel)
			{
				return;
			}

			m_user.StartMission(m_model);

			SetDirty();
			SetDirtyConditions();
		}

		private void Collect()
		{
			SetDirty();
			SetDirtyConditions();
		}

		/// <summary>
		/// Refreshes each condition child, since accepting or collecting can change their shown
		/// state.
		/// </summary>
		public void SetDirtyConditions()
		{
			foreach (var condition in conditions)
			{
				condition.SetDirty();
			}
		}

		public bool isAccepted
		{
			get
			{
				return m_model != null && m_model.isAccepted;
			}
		}

		public bool hasDeadLine
		{
			get
			{
				return m_model != null && m_model.hasDeadLine;
			}
		}

		/// <summary>
		/// Zero when there is no model or it has expired; otherwise the model's own remaining time.
		/// </summary>
		public TimeSpan remainingTime
		{
			get
			{
				if (m_model == null || m_model.expired)
				{
					return TimeSpan.Zero;
				}

				return m_model.remainingTime;
			}
		}

		/// <summary>
		/// Bound to OnSpeechFinished; clears the speech flag and marks the view dirty.
		/// </summary>
		private void FinishSpeech()
		{
			isSpeeching = false;
			SetDirty();
		}
	}
}
