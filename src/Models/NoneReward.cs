/*
 * The empty reward: it has no name, amount zero and no icon, and applying or animating it does
 * nothing. Only its coefficient is read during deserialization.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
	/// <summary>
	/// 報酬タイプ。
	/// </summary>
	[StaticSerializable]
	[SubClass(RewardType.NONE)]
	public class NoneReward : Reward, IStaticSerializable
	{
		public NoneReward() { }

		private static DicKey __m_coefficient = new DicKey("coefficient");

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot child = null;
			// The coefficient is read only when its key is present, and Pop then restores the
			// previous level; a missing key leaves m_coefficient untouched.
			if (dic.TryPush(__m_coefficient))
			{
				child = dic;
				this.m_coefficient = new XorFloat(child.floatValue, ctx);
				dic.Pop();
			}
		}

		public override string GetRewardName()
		{
			return null;
		}

		public override int GetAmount(UserModel user)
		{
			return 0;
		}

		public override SpriteRepresentation GetIcon()
		{
			return null;
		}

		public override void Apply(UserModel user)
		{
		}

		public override void RequestStar(UnityEngine.Transform trans, UnityEngine.Vector3 offset)
		{
		}
	}
}
