/*
 * Tracks a hunt whose target sits on one building at a time, with a tap count toward a maximum and
 * a time window. SetSession must come first, because the members that resolve the building or the
 * user read the session. Activate places the hunt on its stored building. ChangeBuilding moves it
 * and relinks the buildings. TouchTarget records a tap, clears the target, and either reports the
 * tap or completes the hunt once the count reaches the maximum. Each step reaches listeners as an
 * Event through OnEvent.
 */
using System;
using President.Models.Defs;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace President.Models
{
	public class HuntingModel {

		public HuntingModel() { }

		/// <summary>
		/// The hunt starts at 0 of 100 taps, with an id drawn from [Int32.MinValue, Int32.MaxValue)
		/// because Unity's int Range excludes the upper bound.
		/// </summary>
		public HuntingModel(BuildingModel building)
		{
			m_hash = building.Reference();
			m_maxCount = 100;
			m_totalCount = 0;
			m_id = UnityEngine.Random.Range(Int32.MinValue, Int32.MaxValue);
		}

		public event Action<Event> OnEvent;

		public enum EventType
		{
			NONE,
			ACTIVATE,
			CHANGE_BUILDING,
			TOUCH_TARGET,
			CAPTURE_TARGET,
		}
		public class MoveParam
		{
			/// <summary>
			/// Marks a coordinate with no building, such as the from position on first activation
			/// or both positions after the target is removed.
			/// </summary>
			public static readonly int nullPosition = Int32.MinValue;
			public MoveParam(int fromX, int fromY, int toX, int toY)
			{
				this.fromX = fromX;
				this.fromY = fromY;
				this.toX = toX;
				this.toY = toY;
			}
			public int fromX { get; set; }
			public int fromY { get; set; }
			public int toX { get; set; }
			public int toY { get; set; }
		}

		public class Event
		{
			public Event(HuntingModel hunt, EventType eventType, object parameter = null)
			{
				source = hunt;
				type = eventType;
				param = parameter;
			}

			public HuntingModel source { get; private set; }
			public EventType type { get; private set; }
			public object param { get; private set; }
		}

		[SerializableField("id")]
		private XorInt m_id;
		[SerializableField("hash")]
		private CollectionManager<BuildingModel>.Ref m_hash;
		[SerializableField("mobId"), TemporaryOptional]
		private XorInt m_mobId;
		[SerializableField("maxCount")]
		private XorInt m_maxCount;
		[SerializableField("totalCount")]
		private XorInt m_totalCount;
		[SerializableField("startAt")]
		private DateTime m_startAt;
		[SerializableField("duration")]
		private TimeSpan m_duration;
		[SerializableField("tapRewards")]
		private List<Reward> m_rewards;
		[SerializableField("fileName")]
		private string m_fileName;
		[SerializableField("iconName"), TemporaryOptional]
		private string m_iconName;
		[SerializableField("titleName"), TemporaryOptional]
		private string m_titleName = "CaptureCat";
		[SerializableField("balloonName"), TemporaryOptional]
		private string m_balloonName;

		/// <summary>
		/// Positions are not serialized; the first Activate call fills them.
		/// </summary>
		private int m_prevX;
		private int m_prevY;
		private int m_currentX;
		private int m_currentY;
		private bool m_isActive = false;

		private Session m_session;

		public int id { get { return m_id; } }
		public int mobId { get { return m_mobId; } }
		public int maxCount { get { return m_maxCount; } }
		public int currentCount { get { return m_totalCount; } }
		public List<Reward> rewards { get { return m_rewards; } }
		public string fileName { get { return m_fileName; } }
		public string iconName { get { return m_iconName; } }
		public string balloonName { get { return m_balloonName; } }
		/// <summary>
		/// Resolves the stored hash against the session's buildings, so SetSession must have been
		/// called.
		/// </summary>
		public BuildingModel building { get { return m_hash.GetValue(m_session.buildings); } }

		public string hash { get { return m_hash.hash; } }
		public string characterImage { get { return m_fileName; } }
		public string completeTitleAsset { get { return m_titleName; } }

		public List<Reward> completeReward { get; private set; }


		// 設定されている目標がなくなったらfalse.
		public bool isActive { get { return m_isActive && m_hash.isValid; } }
		/// <summary>
		/// With the default maximum of 100, a count of 100 or more counts as finished.
		/// </summary>
		public bool isFinished { get { return m_totalCount.value >= m_maxCount.value; } }
		/// <summary>
		/// For example, a hunt started at time t with a 2 h duration is expired once the provider
		/// time passes t + 2 h.
		/// </summary>
		public bool isExpired { get { return m_startAt + m_duration < TimeProvider.time; } }
		public bool isOpen { get; protected set; }
		public UserModel lastTapUser { get; private set; }

		public void UpdateCount(int receiveCount)
		{
			// Overwrites the total with the caller's value instead of adding to it.
			m_totalCount = receiveCount;
		}

		public void ChangeBuilding(BuildingModel building, bool notify = false)
		{
			// The old building's hunting target is cleared before the new building is linked.
			var prevBuilding = m_hash.GetValue(m_session.buildings);
			if(prevBuilding != null) prevBuilding.SetHuntingTarget(null);

			// The previous position is copied before the current one is overwritten, so the
			// MoveParam carries both ends of the move.
			m_prevX = m_currentX;
			m_prevY = m_currentY;

			if (building != null)
			{
				building.SetHuntingTarget(this);

				m_hash = building.Reference();

				m_currentX = building.x;
				m_currentY = building.y;
			}
			else
			{
				// Passing null detaches the hunt: the empty hash and the nullPosition coordinates
				// mark that there is no target.
				m_hash = new CollectionManager<BuildingModel>.Ref(string.Empty);

				m_currentX = MoveParam.nullPosition;
				m_currentY = MoveParam.nullPosition;
			}

			// Activate passes false so that no CHANGE_BUILDING follows its own ACTIVATE.
			if (notify)
			{
				Emit(EventType.CHANGE_BUILDING, new MoveParam(m_prevX, m_prevY, m_currentX, m_currentY));
			}
		}

		/// <summary>
		/// count is the new total supplied by the caller. After the tap, the hash stays empty until
		/// ChangeBuilding sets a new building.
		/// </summary>
		public void TouchTarget(int count, UserModel touchUser)
		{
			m_totalCount = count;

			var building = m_hash.GetValue(m_session.buildings);
			if (building != null)
			{
				building.TouchHuntingTarget();
			}

			m_hash = new CollectionManager<BuildingModel>.Ref(string.Empty);

			lastTapUser = touchUser;

			// For example, a count of 99 of 100 emits TOUCH_TARGET, while 100 first completes the
			// hunt on the user and then emits CAPTURE_TARGET.
			if (!isFinished)
			{
				Emit(EventType.TOUCH_TARGET, touchUser);
			}
			else
			{
				m_session.user.CompleteHunt(this);
				Emit(EventType.CAPTURE_TARGET, touchUser);
			}
		}

		public void OpenHelp()
		{
			isOpen = true;
		}

		public void SetCompleteRewards(List<Reward> rewards)
		{
			completeReward = rewards;
		}

		public void SetSession(Session session)
		{
			m_session = session;
		}

		/// <summary>
		/// Expects the stored hash to resolve to a building, because that building's coordinates
		/// are read directly.
		/// </summary>
		public void Activate()
		{
			var newTarget = m_hash.GetValue(m_session.buildings);

			// Only the first activation emits ACTIVATE, with from set to nullPosition. Later calls
			// just relink the same building without an event.
			if (!m_isActive)
			{
				m_prevX = MoveParam.nullPosition;
				m_prevY = MoveParam.nullPosition;
				m_currentX = newTarget.x;
				m_currentY = newTarget.y;

				m_isActive = true;

				Emit(EventType.ACTIVATE, new MoveParam(m_prevX, m_prevY, m_currentX, m_currentY));
			}

			// On the first activation this sets prev equal to current, because current was
			// assigned just above.
			ChangeBuilding(newTarget, false);
		}

		/// <summary>
		/// Picks a random hunt building that the self user owns, leaving out roads, waterways,
		/// bridges, releasable or object defs, buildings with a happening, combined promotions and
		/// the given building. When no candidate remains, it returns the given building.
		/// </summary>
		public BuildingModel GetMovableBuilding(BuildingModel building)
		{
			List<BuildingModel> ms = Session.current.buildings.huntBuildings.GetAll().Where(x =>
			    !x.isRoad &&
			    !x.isWaterway &&
			    !x.isBridge &&
			    !x.def.isReleasable &&
			    !x.def.isObject &&
			    x.IsOwned(Session.current.self) &&
			    !x.hasHappening &&
			    !IsCombinedPromotion(x) &&
			    x != building
			)
				.ToList();

			int c = ms.Count;

			if (c <= 0)
			{
				return building;
			}

			// Unity's int Range excludes c, so the index falls in 0..c-1.
			return ms[UnityEngine.Random.Range(0, c)];
		}

		/// <summary>
		/// True only for a promoting building whose promotion is a NormalBuildingPromotionModel
		/// with at least one building in its list.
		/// </summary>
		private bool IsCombinedPromotion(BuildingModel building)
		{
			if (building.isPromoting)
			{
				var normalPromotion = building.promotion as NormalBuildingPromotionModel;

				if (normalPromotion != null)
				{
					return normalPromotion.buildings.Count > 0;
				}
			}
			return false;
		}
        
		/// <summary>
		/// Each emission is wrapped in an Event whose source is this hunt.
		/// </summary>
		private void Emit(EventType type, object param = null)
		{
			OnEvent.SafeInvoke(new Event(this, type, param));
		}
	}
}
