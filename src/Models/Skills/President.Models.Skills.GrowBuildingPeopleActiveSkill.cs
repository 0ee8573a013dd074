/*
 * A building active skill that raises the number of people in the building it is used on. It hands
 * user.GrowBuildingPeople, with the deserialized amount, to PriceCheck.
 */
using Assets.President.Models.Actions.Staff;

namespace President.Models.Skills
{
	/// <summary>
	/// 使用した建物の人数を増やす
	/// </summary>
	[SubClass(SkillType.GROW_BUILDING_PEOPLE)]
	[StaticSerializable]
	public class GrowBuildingPeopleActiveSkill : Defs.BuildingActiveSkill, IStaticSerializable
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
			[SerializableField("value")]
			protected int m_value;
			public int value { get { return m_value; } }
		}
		
		#region Methods
		public override void Invoke(UserModel user, BuildingModel building)
		{
			PriceCheck(user, building, () => user.GrowBuildingPeople(building, skillParam));
		}

		protected override string GetDescription()
		{
			var descriptionFormat = base.GetDescription();
			// The base description serves as a format string whose {0} slot receives value, so a
			// value of 5 appears as 5 there.
			return string.Format(descriptionFormat, skillParam.value);
		}
		#endregion
	}
}
