/*
 * Holds an area's timing rules and feature switches as serialized fields with read-only
 * properties. A fresh instance starts at DateTime.MinValue and ends at MaxValue, with zero spans,
 * a time scale of 1, every feature off and compatibleVersion 1. The copying constructor keeps a
 * source's rules but places them on a new period.
 */
using System;
using System.Collections.Generic;

namespace President.Models
{
	/// <summary>
	/// エリアの設定
	/// The rules of a play area: its period and time scale, and which features a match uses. A
	/// city of one's own uses the defaults.
	/// </summary>
	[Describe("エリアの設定")]
	public class AreaSettingModel : IHasCompatibleVersion
	{
		[SerializableField("startAt", "開始日時"), Optional]
		protected DateTime m_startAt;

		/// <summary>
		/// Together with the default startAt of DateTime.MinValue, this gives a fresh instance a
		/// period with no bounds.
		/// </summary>
		[SerializableField("endAt", "終了日時"), Optional]
		protected DateTime m_endAt = DateTime.MaxValue;

		[SerializableField("planningTime", "準備時間"), Optional]
		protected TimeSpan m_planningTime = TimeSpan.Zero;

		[SerializableField("progressDuration", "途中経過を表示するまでの時間"), Optional]
		protected TimeSpan m_progressDuration = TimeSpan.Zero;

		[SerializableField("leftBuildingTime", "未完成の建物が放置されるまでの時間"), Optional]
		protected TimeSpan m_leftBuildingTime = TimeSpan.Zero;

		/// <summary>
		/// Initialized to 1; it is stored as XorFloat and read back as a float through timeScale.
		/// </summary>
		[SerializableField("timeScale", "時間の倍率"), Optional]
		protected XorFloat m_timeScale = 1.0f;

		[SerializableField("teamBattle", "チーム戦か"), Optional]
		protected bool m_teamBattle;

		[SerializableField("npcBattle", "NPC戦か"), Optional]
		protected bool m_npcBattle;

		[SerializableField("buyoutByUser", "買収をユーザが行うか"), Optional]
		protected bool m_buyoutByUser;

		[SerializableField("buyableByTeam", "購入制限をチームで数えるか"), Optional]
		protected bool m_buyableByTeam;

		[SerializableField("extendByCoin", "コインで土地を拡張するか"), Optional]
		protected bool m_extendByCoin;

		[SerializableField("useChat", "チャットを使うか"), Optional]
		protected bool m_useChat;

		[SerializableField("dontUseGroundInfo", "地形情報を使わないか"), Optional]
		protected bool m_dontUseGroundInfo;

		[SerializableField("areaPrices", "土地の価格"), Optional]
		protected List<AreaPrice> m_areaPrices = new List<AreaPrice>();

		[SerializableField("areaGrowings", "エリアの成長"), Optional]
		protected List<AreaGrowing> m_areaGrowings = new List<AreaGrowing>();

		/// <summary>
		/// Serialized under the key acv and exposed as compatibleVersion for IHasCompatibleVersion;
		/// it starts at 1.
		/// </summary>
		[SerializableField("acv"), TemporaryOptional]
		protected XorInt m_compatibleVersion = 1;

		public AreaSettingModel()
		{
		}

		/// <summary>
		/// A copy of source that starts at startAt and lasts duration.
		/// </summary>
		public AreaSettingModel(AreaSettingModel source, DateTime startAt, TimeSpan duration)
		{
			m_planningTime = source.m_planningTime;
			m_progressDuration = source.m_progressDuration;
			m_leftBuildingTime = source.m_leftBuildingTime;
			// timeScale and compatibleVersion are read through their properties, as float and int,
			// and converted back into Xor values on assignment.
			m_timeScale = source.timeScale;
			m_teamBattle = source.m_teamBattle;
			m_npcBattle = source.m_npcBattle;
			m_buyoutByUser = source.m_buyoutByUser;
			m_buyableByTeam = source.m_buyableByTeam;
			m_extendByCoin = source.m_extendByCoin;
			m_useChat = source.m_useChat;
			m_dontUseGroundInfo = source.m_dontUseGroundInfo;
			// Both lists are shared, not copied, so changing the areaPrices or areaGrowings of
			// either instance changes the other.
			m_areaPrices = source.m_areaPrices;
			m_areaGrowings = source.m_areaGrowings;
			m_compatibleVersion = source.compatibleVersion;

			m_startAt = startAt;
			// For example, a start of 10:00 with a two-hour duration ends at 12:00. If startAt
			// plus duration passes DateTime.MaxValue, ArgumentOutOfRangeException is thrown.
			m_endAt = startAt + duration;
		}

		public DateTime startAt { get { return m_startAt; } }

		public DateTime endAt { get { return m_endAt; } }

		public TimeSpan planningTime { get { return m_planningTime; } }

		public TimeSpan progressDuration { get { return m_progressDuration; } }

		public TimeSpan leftBuildingTime { get { return m_leftBuildingTime; } }

		public float timeScale { get { return m_timeScale; } }

		public bool teamBattle { get { return m_teamBattle; } }

		public bool npcBattle { get { return m_npcBattle; } }

		public bool buyoutByUser { get { return m_buyoutByUser; } }

		public bool buyableByTeam { get { return m_buyableByTeam; } }

		public bool extendByCoin { get { return m_extendByCoin; } }

		public bool useChat { get { return m_useChat; } }

		public bool dontUseGroundInfo { get { return m_dontUseGroundInfo; } }

		public List<AreaPrice> areaPrices { get { return m_areaPrices; } }

		public List<AreaGrowing> areaGrowings { get { return m_areaGrowings; } }

		public int compatibleVersion { get { return m_compatibleVersion; } }
	}
}
