/*
 * Building level-up condition whose progress text names the chosen building once one is recorded.
 */
namespace President.Models
{


	[StaticSerializable,
	SubClass(ConditionType.RANDOM_LEVELUP)]
	public class RandomLevelUpCondition : TargetUserCondtion
	{
		/// <summary>現在値</summary>
		public override long GetCurrentValue(UserModel model)
		{
			// Current value is fixed at zero.
			return 0;
		}

		/// <summary>説明テキスト</summary>
		public override string GetDescription()
		{
			return "建物をレベルアップしよう";
		}

		/// <summary>進捗説明</summary>
		public override string GetProgressDescription(MissionModel mission)
		{
			MissionRandomLevelupConditionProgressModel p
				= mission.GetProgress(this) as MissionRandomLevelupConditionProgressModel;
			// A missing progress record, one of another type (the as-cast yields null), or
			// building id 0 falls back to the generic text.
			if (p == null || p.buildingParamId == 0)
			{
				return "１つ建物をレベルアップしよう";
			}

			Defs.BuildingParameterDef buildingParam = Def<Defs.BuildingParameterDef>.Get(p.buildingParamId);
			return buildingParam.building.name + "をレベルアップしよう";
		}
	}
}
