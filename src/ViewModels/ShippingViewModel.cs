/*
 * Presents one shipping order to the UI: its timing state, its reward and item lists, and the
 * animation of the mob character shown with it. Waiting versus active is recomputed on every read
 * by comparing the model's start time with TimeProvider, so nothing needs refreshing as time
 * passes. OnTime only fires OnOpen and marks the view dirty. The mob alternates between idle and
 * thinking, and a tap forces the wave animation for two seconds. mobAnimationChangeTime reports
 * how long remains until OnChangeMobAnimation should pick the next animation.
 */
using President.Models;
using President.Models.Defs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace President.ViewModels
{
	public class ShippingViewModel : ViewModel
	{
		private const string IdleAnimation = "idle";
		private const string ThinkingAnimation = "thinking";
		private const string TappedAnimation = "waveHand";

		/// <summary>
		/// These commands are not assigned here, and OnTime invokes OnOpen directly, so OnOpen has
		/// to be set before OnTime runs.
		/// </summary>
		public Command OnShip;
		public Command OnBoost;
		public Command OnClose;
		public Command OnOpen;

		UserModel m_user;
		ShippingModel m_model;

		/// <summary>
		/// completed blocks payment through isPayable, while canceled makes isActive and isWaiting
		/// both false.
		/// </summary>
		public bool completed = false;
		public bool canceled = false;

		public List<Reward> m_rewardEffect;

		private string m_mobAnimation;
		private float m_changeTime;

		public ShippingViewModel(UserModel user, ShippingModel model, ViewModel parent) : base(parent)
		{
			m_user = user;
			m_model = model;
			// Integer Range(0, 2) yields 0 or 1, so the mob starts on idle or thinking with even
			// odds.
			m_mobAnimation = UnityEngine.Random.Range(0, 2) != 0 ? ThinkingAnimation : IdleAnimation;
		}

		public ShippingModel model
		{
			get { return m_model; }
		}

		public void OnTime()
		{
			OnOpen();
			SetDirty();
		}

		public bool isPayable
		{
			get { return completed == false && m_user.IsPayable(m_model); }
		}
		public bool isActive
		{
			// While not canceled, exactly one of isActive and isWaiting holds, because waitingSpan
			// is clamped at zero.
			get { return canceled == false && waitingSpan.Ticks <= 0; }
		}
		public bool isWaiting
		{
			get { return canceled == false && waitingSpan.Ticks > 0; }
		}
		public bool isCanceled
		{
			get { return canceled; }
		}
		public bool isDaily
		{
			get { return m_model.isDaily; }
		}
		public TimeSpan waitingSpan
		{
			get
			{
				// Positive while startedAt is still ahead: a start at 10:05 read at 10:00 gives
				// five minutes, and a start in the past gives zero.
				TimeSpan span = m_model.startedAt - TimeProvider.Instance.GetTime();
				return span.Ticks > 0 ? span : TimeSpan.Zero;
			}
		}
		public List<Reward> rewardEffect
		{
			get
			{
				// One-shot read that hands back the pending list and clears it, so a second read
				// returns null until m_rewardEffect is set again.
				var list = m_rewardEffect;
				m_rewardEffect = null;
				return list;
			}
		}
		public IEnumerable<ViewModel> reward
		{
			get
			{
				// Select is lazy, so each enumeration builds new row view models from the model's
				// current rewards.
				return m_model.rewards.Select(x => new MissionRewardViewModel(x)).Cast<ViewModel>();
			}
		}

		public IEnumerable<ViewModel> item
		{
			get
			{
				return m_model.items.Select(x => new DeliveryItemViewModel(x, m_user)).Cast<ViewModel>();
			}
		}

		public MobDef mob
		{
			get
			{
				return model.mob;
			}
		}

		public string mobAnimation
		{
			get { return m_mobAnimation; }
		}

		public string title
		{
			get
			{
				return model.description;
			}
		}

		public void OnMobTap()
		{
			m_mobAnimation = TappedAnimation;
			// Real time since startup is used so the deadline does not depend on the game's time
			// scale.
			m_changeTime = UnityEngine.Time.realtimeSinceStartup + 2f;
			SetDirty();
		}

		public TimeSpan mobAnimationChangeTime
		{
			get
			{
				// Seconds left until the next change, clamped at zero once the deadline has
				// passed.
				return TimeSpan.FromSeconds(UnityEngine.Mathf.Max(0, m_changeTime - UnityEngine.Time.realtimeSinceStartup));
			}
		}

		public void ChangeMobAnimation(string name, float time)
		{
			m_mobAnimation = name;
			m_changeTime = UnityEngine.Time.realtimeSinceStartup + time;
			SetDirty();
		}

		public void OnChangeMobAnimation()
		{
			// Idle goes to thinking, and anything else, including the tapped wave, goes back to
			// idle, held for 3 to 4 seconds.
			var nextAnimation = m_mobAnimation == IdleAnimation ? ThinkingAnimation : IdleAnimation;
			ChangeMobAnimation(nextAnimation, UnityEngine.Random.Range(3f, 4f));
		}
	}
}
