/*
 * A building active skill that converts spent points into population. Invoke passes the user's
 * ExchangePointToPeople call, with skillParam, to PriceCheck. GetReward predicts the gain by
 * scaling the base value once per shot the building has made.
 */
using System.Linq;
using Assets.President.Models.Actions.Staff;

namespace President.Models.Skills
{
	/// <summary>
	/// 消費したPを人口に変換するスキル
	/// </summary>
	[StaticSerializable]
	[SubClass(SkillType.EXCHANGE_POINT_TO_PEOPLE)]
	public class ExchangePointToPeopleActiveSkill : Defs.BuildingActiveSkill, IStaticSerializable
	{
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

		/// <summary>
		/// アクティブスキルパラメーター
		/// </summary>
		[SerializableField("skillParam", "アクティブスキルパラメーター")]
		protected BuildingsSkillParam m_skillParam;
		public BuildingsSkillParam skillParam { get { return m_skillParam; } }
		
		public class BuildingsSkillParam
		{
			[SerializableField("value", "初回の人口増加量")]
			protected XorInt m_value;
			public int value { get { return m_value; } }
			
			/// <summary>
			/// 人口増加量の増加量
			/// </summary>
			[SerializableField("peopleCoefficient", "増えていく係数"), Optional]
			protected XorFloat m_peopleCoefficient = 1f;
			/// <summary>
			/// If the data leaves out peopleCoefficient it stays 1, so GetReward returns value
			/// unchanged.
			/// </summary>
			public float peopleCoefficient { get { return m_peopleCoefficient; } }
		}
		
		public override void Invoke(UserModel user, BuildingModel building)
		{
			PriceCheck(user, building, () => user.ExchangePointToPeople(building, skillParam));
		}

		protected override string GetDescription()
		{
			return string.Format(descDef.description);
		}
		
		public override long GetReward(BuildingModel model)
		{
			if (model != null)
			{
				var ability = model.abilities.OfType<ExchangePointToPeopleAbilityModel>().FirstOrDefault();
				if (ability != null)
				{
					long value = m_skillParam.value;
					// Each shot multiplies by the coefficient and truncates to a whole number:
					// value 10, coefficient 1.25 and two shots give 12 (12.5 cut), then 15.
					for (int i = 0; i < ability.ShotCount(model); i++)
					{
						value = (long)(value * (double)m_skillParam.peopleCoefficient);
					}
					return value;
				}
			}
			// With no building, or no ExchangePointToPeopleAbilityModel on it, the reward is the
			// first-time amount.
			return m_skillParam.value;
		}
	}
}
