/*
 * Declares the request posted to the battle index entry point, with target and item ids as post
 * parameters, and its response, whose targets, rewards and hp come from the named serialized
 * fields.
 */
using System.Collections.Generic;
using President.Networking;

namespace President.Models.Apis
{
	//
	//バトル周回
	//
	[EntryPoint("/battle/index")]
	public class Battle : Api<BattleResponseModel>
	{
		[PostParam("battleTargetId")]
		public int battleTargetId;

		[PostParam("battleItemId")]
		public int battleItemId;
	}

	public class BattleResponseModel
	{
		[SerializableField ("targets")]
		[President.Optional]
		protected List<BattleTargetModel> m_targets;

		[SerializableField ("rewards")]
		protected List<Reward> m_rewards;

		[SerializableField ("hp")]
		protected int m_hp;

		public List<BattleTargetModel> 	targets 	{ get { return m_targets; } }
		public List<Reward>	 			rewards 	{ get { return m_rewards; } }
		public int 						hp 			{ get { return m_hp; } }
	}
}
