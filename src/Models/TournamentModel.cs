/*
 * Describes one tournament setup mapped from serialized fields: player count, team flag, funds,
 * standby and match durations, time scale, safe area size, schedule, invitation number, rewards
 * and AI settings. The minimum compatible version is initialized to 1. All values are exposed
 * read-only. The extension class classifies a setup from its player count and its team and
 * practice flags, and every check returns false for a null model.
 */
using System;
using UnityEngine;
using President.Models.Defs;

namespace  President.Models
{
	public class TournamentModel : IHasCompatibleVersion
	{
		/// <summary>
		/// Initialized to 1, so compatibleVersion reads 1 unless the mapped field sets it.
		/// </summary>
		[TemporaryOptional]
		[SerializableField("acv", "最低限必要なバージョン")]
		private XorInt m_compatibleVersion = 1;

		[SerializableField("id")]
		private XorInt m_id;

		/// <summary>
		/// 名前
		/// </summary>
		[SerializableField("name", "名前")]
		protected string m_name;

		/// <summary>
		/// プレイヤー数
		/// </summary>
		[SerializableField("capacity", "マッチング人数")]
		protected XorInt m_maxPlayers;

		/// <summary>
		/// チームモードか
		/// </summary>
		[OptionalAttribute]
		[SerializableField("isTeam", "チームマッチかどうか")]
		protected bool m_isTeam;

		/// <summary>
		/// 説明
		/// </summary>
		[SerializableField("description", "説明")]
		protected string m_description;

		/// <summary>
		/// 軍資金
		/// </summary>
		[SerializableField("coin", "軍資金")]
		protected XorInt m_coin;

		/// <summary>
		/// 待機時間
		/// </summary>
		[SerializableField("standbyTime", "待機時間")]
		protected TimeSpan m_standbyTime;

		/// <summary>
		/// 対戦時間
		/// </summary>
		[SerializableField("time", "制限時間")]
		protected TimeSpan m_time;

		/// <summary>
		/// 対戦速度
		/// </summary>
		[SerializableField("timeScale", "進捗速度")]
		protected XorInt m_timeScale;

		/// <summary>
		/// 不可侵領域
		/// </summary>
		[SerializableField("saftySize", "不可侵エリア")]
		protected XorInt m_saftySize;

		/// <summary>
		/// ファイル名
		/// </summary>
		[TemporaryOptionalAttribute]
		[SerializableField("fileName")]
		protected string m_fileName;

		/// <summary>
		/// 大会の開始日時
		/// </summary>
		[SerializableField("startAt")]
		[OptionalAttribute]
		private DateTime m_startAt;

		/// <summary>
		/// 大会の終了日時
		/// </summary>
		[SerializableField("endAt")]
		[OptionalAttribute]
		private DateTime m_endAt;

		/// <summary>
		/// 大会に参加するための招待番号
		/// </summary>
		[SerializableField("partyNumber")]
		[OptionalAttribute]
		private string m_partyNumber;

		/// <summary>
		/// 大会の説明文キー
		/// </summary>
		[SerializableField("instruction")]
		[OptionalAttribute]
		private string m_instructionKey;

		/// <summary>
		/// 報酬
		/// </summary>
		[SerializableField("rewards", "報酬")]
		private BattleRewardModel[] m_rewards;
		/// <summary>
		/// 友達マッチ時の報酬
		/// </summary>
		[OptionalAttribute]
		[SerializableField("friendMatchRewards", "友達とのマッチング時の報酬")]
		private BattleRewardModel[] m_friendMatchRewards;
		/// <summary>
		/// NPC対戦かどうか
		/// </summary>
		[OptionalAttribute]
		[SerializableField("isNpcBattle")]
		private bool m_isNpcBattle = true;

		/// <summary>
		/// 練習戦かどうか
		/// </summary>
		[OptionalAttribute]
		[SerializableField("isAI")]
		private bool m_isPractice;

		/// <summary>
		/// AIタイプ
		/// </summary>
		[SerializableField("AIType")]
		[OptionalAttribute]
		private int m_AIType;

		public int id { get { return m_id; } }
		public string name { get { return m_name; } }
		public int maxPlayers { get { return m_maxPlayers; } }
		public bool isTeam { get { return m_isTeam; } }
		public string description { get { return m_description; } }
		public int coin { get { return m_coin; } }
		public TimeSpan standbyTime { get { return m_standbyTime; } }
		public TimeSpan time { get { return m_time; } }
		public int timeScale { get { return m_timeScale; } }
		public int saftySize { get { return m_saftySize; } }
		public string fileName { get { return m_fileName; } }
		public DateTime startAt { get { return m_startAt; } }
		public DateTime endAt { get { return m_endAt; } }
		public string partyNumber { get { return m_partyNumber; } }
		public string instructionKey { get { return m_instructionKey; } }
		public BattleRewardModel[] rewards { get { return m_rewards; } }
		public BattleRewardModel[] friendMatchRewards { get { return m_friendMatchRewards; } }
		/// <summary>
		/// The backing field is initialized to true, so this reads true unless the optional field
		/// sets it.
		/// </summary>
		public bool isNpcBattle { get { return m_isNpcBattle; } }
		public bool isPractice { get { return m_isPractice; } }
		public int AIType { get { return m_AIType; } }
		public int compatibleVersion{ get{ return m_compatibleVersion;} }
	}

	public static class TournamentModelExtensions
	{
		/// <summary>
		/// Only the player count matters here; the team and practice flags are ignored.
		/// </summary>
		public static bool Is1on1(this TournamentModel model)
		{
			if (model == null)
			{
				return false;
			}
			return model.maxPlayers == 2;
		}

		/// <summary>
		/// The team flag is ignored, so a four-player practice setup counts as 1on3 whether or not
		/// it is a team setup.
		/// </summary>
		public static bool Is1on3(this TournamentModel model)
		{
			if (model == null)
			{
				return false;
			}
			return model.isPractice && model.maxPlayers == 4;
		}

		/// <summary>
		/// The practice flag is ignored; a six-player setup must also have the team flag.
		/// </summary>
		public static bool Is3on3(this TournamentModel model)
		{
			if (model == null)
			{
				return false;
			}
			return model.maxPlayers == 6 && model.isTeam;

		}

		public static bool Is2on2(this TournamentModel model)
		{
			if (model == null)
			{
				return false;
			}
			// A four-player setup that is neither practice nor team matches none of these checks,
			// and a practice one is 1on3, not 2on2.
			return model.isPractice == false && model.maxPlayers == 4 && model.isTeam;

		}

		public static bool IsFriendMatch(this TournamentModel model)
		{
			if (model == null)
			{
				return false;
			}
			// Decided by party number alone, so a friend match can also satisfy any of the
			// player-count checks above.
			return !string.IsNullOrEmpty(model.partyNumber);
		}
	}
}
