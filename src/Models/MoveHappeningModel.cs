/*
 * A monster happening that walks across the grid, stored as an integer cell plus a time-based
 * fractional offset. Its position comes from lastMovedAt (or startedAt), moveCost and a fixed
 * leftward direction. Move commits a new cell and then checks buildings in the swept rectangle.
 * Attack and Destruction set and clear the attacked building, and Damage triggers completion when
 * hp reaches zero. Each step is reported to OnEvent. The extension builds a starting status beyond
 * the right edge of the buildable area.
 */
using System;
using System.Linq;
using President.Models.Defs;
using UnityEngine;

namespace President.Models
{
	[SubClassAttribute(HappeningTargetType.MOVABLE)]
	public class MoveHappeningModel : HappeningModel {
	    [SerializableField("happeningStatus"), TemporaryOptionalAttribute]
	    protected MoveHappeningStatus m_happeningStatus;

	    public class Event
	    {
	        public EventType type;
	        public MoveHappeningModel source;
	        public object param;

	        public Event(MoveHappeningModel source,EventType type,object param)
	        {
	            this.type = type;
	            this.source = source;
	            this.param = param;
	        }

	        public Event(MoveHappeningModel source, EventType type):this(source,type,null){}
	        public Event(MoveHappeningModel source) : this(source, EventType.NONE, null) { }
	    }

	    public enum EventType
	    {
	        NONE,
	        CREATE,
			MOVE,
			ATTACK,
			PASS,
			DAMAGE,
			DESTRUCTION,
			BEAT,
			LEFT,
			REMOVE,
		}
		/// <summary>
		/// Both constructors set this public field to an empty lambda, so the direct OnEvent calls
		/// below work even when nothing is subscribed.
		/// </summary>
		public Action<Event> OnEvent;

		public Vector2 pos
		{
			// The stored cell plus the elapsed fraction of a move; for example, at x=30 with half
			// of moveCost elapsed, pos.x is 29.5.
			get { return new Vector2((int)m_happeningStatus.x, (int)m_happeningStatus.y) + movingDistance; }
		}


		public Vector2 movingDistance
		{
			// Zero while attacking. Otherwise the elapsed/moveCost ratio can exceed 1, so 1.5
			// moveCosts elapsed gives an offset of (-1.5, 0).
			get { return isAttack ? Vector2.zero : moveDirection * (float)(moveElapsedTime.TotalSeconds / param.moveCost.TotalSeconds); }
		}

		public bool isGridChange
		{
			// True once a whole cell has been covered on either axis.
			get { return Mathf.Abs(movingDistance.x) >= 1 || Mathf.Abs(movingDistance.y) >= 1; }
		}

		public bool isAttack
		{
			get { return !string.IsNullOrEmpty(m_happeningStatus.actBuildingHash); }
		}

		public TimeSpan moveElapsedTime
		{
			// Falls back to startedAt while lastMovedAt is not a valid time.
			get { return TimeProvider.time - (m_happeningStatus.lastMovedAt.IsValid() ? m_happeningStatus.lastMovedAt : startedAt); }
		}

		public Vector2 moveDirection
		{
			get { return -Vector2.right; }
		}

		public DateTime nextMovedAt
		{
			get { return (m_happeningStatus.lastMovedAt.IsValid() ? m_happeningStatus.lastMovedAt : startedAt) + param.moveCost; }
		}

		public DateTime finishDestroyAt
		{
			// Measured from lastMovedAt only, with no startedAt fallback; Destruction resets
			// lastMovedAt to now.
			get { return m_happeningStatus.lastMovedAt + param.duration; }
		}

		public override BuildingModel building
		{
			get { return Session.current.buildings.GetByHash(m_happeningStatus.actBuildingHash); }
		}


		public Vector3 angle
		{
			// Gives the yaw for each direction; with the fixed leftward direction the result is
			// always 225 degrees.
			get
			{
				if (moveDirection.x > 0)
					return new Vector3(0, 45, 0);
				if (moveDirection.x < 0)
					return new Vector3(0, 225, 0);
				if (moveDirection.y > 0)
					return new Vector3(0, 135, 0);
				return new Vector3(0, 315, 0);
			}
		}

		public MonsterHappeningDef monsterParam { get { return param.happeningDef as MonsterHappeningDef; } }

		public MoveHappeningModel()
		{
			OnEvent = x => { };
		}

		/// <summary>
		/// A monster that appears now from a reservation, standing where status puts it.
		/// </summary>
		public MoveHappeningModel(HappeningParamDef paramRef, DateTime startedAt, int userHappeningId, System.Collections.Generic.List<Reward> rewards, FriendReward friendReward, MoveHappeningStatus status)
			: base(paramRef, startedAt, userHappeningId, rewards, friendReward)
		{
			OnEvent = x => { };
			m_happeningStatus = status;
		}

		/// <summary>
		/// The cell the monster walks to; it leaves the city once it gets there.
		/// </summary>
		public Vector2 targetPos
		{
			get { return new Vector2(m_happeningStatus.targetX, m_happeningStatus.targetY); }
		}

		public class MoveHappeningStatus : HappeningStatus
		{
			[SerializableField("actBuildingHash"),OptionalAttribute]
			public string actBuildingHash;

			[SerializableField("x")]
			public XorInt x;

			[SerializableField("y")]
			public XorInt y;

			[SerializableField("targetX")]
			public XorInt targetX;

			[SerializableField("targetY")]
			public XorInt targetY;

			[SerializableField("lastMovedAt")]
			public DateTime lastMovedAt;

			[SerializableField("lastAttackedAt")]
			public DateTime lastAttackedAt;

			public MoveHappeningStatus() { }

			/// <summary>
			/// Only a supported status sets isSupported and lastUpdatedAt; otherwise both keep
			/// their defaults.
			/// </summary>
			public MoveHappeningStatus(int setX,int setY,int setTargetX,int setTargetY,DateTime time,bool support)
			{
				x = setX;
				y = setY;
				targetX = setTargetX;
				targetY = setTargetY;
				lastMovedAt = time;
				if (support)
				{
					isSupported = true;
					lastUpdatedAt = time;
				}
			}

		}

		public void CheckGridPos(UserModel user)
		{
			Vector2 true_pos, old_pos;

			true_pos = pos;

			old_pos = new Vector2((int)true_pos.x, (int)true_pos.y);

			if (new Vector2(m_happeningStatus.x, m_happeningStatus.y) != old_pos)
			{
			}
		}

		/// <summary>
		/// Covers the cells swept since the last committed cell, one monster size thick across the
		/// direction of travel. For example, moving left from x=30 with an offset of -2.4 gives
		/// start x = round(27.6) = 28 and width = |round(-2.4)| = 2.
		/// </summary>
		public RectArea MoveRect()
		{
			if (moveDirection.x > 0)
				return new RectArea(Mathf.RoundToInt((int)m_happeningStatus.x), Mathf.RoundToInt((int)m_happeningStatus.y), Mathf.RoundToInt(movingDistance.x), monsterParam.size);
			if (moveDirection.x < 0)
				return new RectArea(Mathf.RoundToInt((int)m_happeningStatus.x + movingDistance.x), Mathf.RoundToInt((int)m_happeningStatus.y), Mathf.Abs(Mathf.RoundToInt(movingDistance.x)), monsterParam.size);
			if (moveDirection.y > 0)
				return new RectArea(Mathf.RoundToInt((int)m_happeningStatus.x), Mathf.RoundToInt((int)m_happeningStatus.y), monsterParam.size, Mathf.RoundToInt(movingDistance.y));
			return new RectArea(Mathf.RoundToInt((int)m_happeningStatus.x), Mathf.RoundToInt((int)m_happeningStatus.y + movingDistance.y), monsterParam.size, Mathf.Abs(Mathf.RoundToInt(movingDistance.y)));
		}

		private void MoveCollide(RectArea rect)
		{
			// Blank building models are excluded before the overlap test.
			var ms = from b in Session.current.buildings
				where !(b is BlankBuildingModel)
				where b.GetArea().IsCollided(rect)
				select b;

			var hit = false;
			// The first target building found while nothing has been hit starts a destruction.
			// Every other overlapping building, including later targets, is passed through.
			foreach (var m in ms)
			{
				if (monsterParam.IsTargetBuilding(m) && !hit)
				{
					UnityEngine.Debug.LogError("壊れた "+m.name);
                    Session.current.user.MonsterDestroyStart(this, m);
					hit = true;
				}
				else
				{
					UnityEngine.Debug.LogError("通過 " + m.name);
                    Session.current.user.MonsterMoveDestroyed(this, m);
				}
			}
		}

		public void Appear()
		{
			OnEvent(new Event(this, EventType.CREATE));
		}

		public void Pass(BuildingModel building,string abilityHash)
		{
			building.Broken(abilityHash);
			OnEvent(new Event(this, EventType.PASS, building));
		}

		public void Move(DateTime time, int setX, int setY)
		{
			// The swept rectangle is taken before the cell and lastMovedAt change, because after
			// that movingDistance restarts near zero and the sweep would be lost.
			var rect = MoveRect();

			m_happeningStatus.lastMovedAt = time;
			m_happeningStatus.x = setX;
			m_happeningStatus.y = setY;

			OnEvent(new Event(this, EventType.MOVE));

			MoveCollide(rect);
		}

		public void Attack(BuildingModel building,DateTime time)
		{
			// Setting the hash makes isAttack true, which holds movingDistance at zero.
			m_happeningStatus.actBuildingHash = building.hash;
			m_happeningStatus.lastAttackedAt = time;
			OnEvent(new Event(this, EventType.ATTACK, building));
		}

		public void Destruction(string abilityHash)
		{
			// The building is read before actBuildingHash is cleared, since it resolves through
			// that hash. Resetting lastMovedAt to now restarts the walk from the current cell.
			var building = this.building;
			building.abilities.Add(monsterParam.GetUnsupportAbilityModel(TimeProvider.time, abilityHash));

			m_happeningStatus.actBuildingHash = null;
			m_happeningStatus.lastMovedAt = TimeProvider.time;
			OnEvent(new Event(this, EventType.DESTRUCTION, building));
		}

		public void Beat()
		{
            OnEvent(new Event(this, EventType.BEAT));
		}

		public void Left()
		{
			OnEvent(new Event(this, EventType.LEFT));
		}

		public void Remove()
		{
			OnEvent(new Event(this, EventType.REMOVE));
		}

		public override void Damage(int damage)
		{
			// The base damage is applied first, so the hp check sees the new value; DAMAGE is
			// emitted before completion.
			base.Damage(damage);
			OnEvent(new Event(this, EventType.DAMAGE));
			if (happeningStatus.hp <= 0)
			{
				MoveHappeningCompleteActionExtensions.MonsterComplete(Session.current.self,this);
			}
		}

		protected override HappeningStatus happeningStatus
		{
			get { return m_happeningStatus; }
			// The as cast stores any status of another type as null.
			set { m_happeningStatus = value as MoveHappeningStatus; }
		}

	}

    public static class MoveHappeningModelExtensions
    {
        /// <summary>
        /// Returns null for non-monster reservations. Otherwise the monster starts 20 cells past
        /// area.maxX and aims 10 cells before area.x on the same row; for example, maxX 40 gives x
        /// 60, and area.x 0 gives targetX -10.
        /// </summary>
        public static MoveHappeningModel.MoveHappeningStatus CreateMonsterStatus(this HappeningReservedModel reserve)
        {
            if (reserve.happening.happeningDef.type != HappeningType.MONSTER)
            {
                return null;
            }

            MoveHappeningModel.MoveHappeningStatus status = new MoveHappeningModel.MoveHappeningStatus();
            RectArea area = Session.current.user.area.GenerateBuildableArea();
			status.x = area.maxX + 20;
            // The row comes from the reservation's seed, so the same seed gives the same row; Next
            // excludes maxY.
            status.y = new System.Random(reserve.randSeed).Next(area.y, area.maxY);
            status.targetX = area.x- 10;
            status.targetY = status.y;
            return status;
        }
    }
}
