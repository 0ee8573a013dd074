/*
 * BetInfo carries the data for a betting battle: the participants' actions, the odds for each of
 * the two teams, the finished result and the messages to show.
 */
using System.Collections.Generic;
using President.Models.Apis.MultiPlay;
using President.Models.Defs;

namespace President.Models
{
	public class BetInfo
	{
		[SerializableField("actions")]
		protected List<PresidentAction> m_actions;

		[SerializableField("team1Odds")]
		protected float m_team1Odds;

		[SerializableField("team2Odds")]
		protected float m_team2Odds;

		[SerializableField("result")]
		protected FinishTeamMultiModel m_result;

		[SerializableField("messages")]
		[Optional]
		protected List<string> m_messages = new List<string>{"今回の賭けバトルのメンバーだ！\n今のうちにしっかり見ておけよ！"};

		public List<PresidentAction> actions { get { return m_actions; } }
		public float team1Odds { get { return m_team1Odds; } }
		public float team2Odds { get { return m_team2Odds; } }

		public FinishTeamMultiModel result { get { return m_result; } }

		public List<string> messages { get { return m_messages; } }
	}

}
