/*
 * Tracks whether a building has finished one specific remodel def, reporting progress as 0 or 1
 * against a fixed target of 1. GetCurrentValue finds the building's remodel record for the
 * configured def and reads its completion flag. GetDescription fills a fixed sentence with the
 * remodel's name.
 */
using System.Linq;
using System.Text;
using President.Models.Defs;

namespace President.Models
{
	/// <summary>
	/// 建物が改装に成功したか
	/// </summary>
	[SubClass(ConditionType.COMPLETE_REMODEL)]
	public class CompleteRemodelBuildingCondition : TargetBuildingCondtion
	{
		[SerializableField("remodelId", "完了開発Id")]
		protected Def<Defs.BuildingRemodelDef>.Ref m_remodelId;
		

		/// <summary>
		/// 完了を判定する改装
		/// </summary>
		public BuildingRemodelDef remodel{
			get{ return m_remodelId.Value;}
		}

		/// <summary>
		/// 説明文章を取得
		/// </summary>
		/// <returns>コンディションを説明した文章</returns>
		public override string GetDescription()
		{
			return string.Format("{0}の開発を完了する",remodel.name);
		}

		/// <summary>
		/// 目標値を取得
		/// </summary>
		/// <returns>目標数値</returns>
		public override long GetTargetValue()
		{
			return 1;
		}

		/// <summary>
		/// 現在値を取得
		/// </summary>
		/// <param name="model">判定対象</param>
		/// <returns>現在数値</returns>
		public override long GetCurrentValue(BuildingModel model)
		{
			UserModel userModel = model.user.GetValue(Session.current);
			// Records are matched by def id and only the first match is read; a building with no
			// record for this remodel counts as not completed (0).
			var buildingRemodelModel = model.remodels.FirstOrDefault(x => x.remodel.id == remodel.id);
			if(buildingRemodelModel != null){
				return buildingRemodelModel.isCompleted ? 1 : 0;
			}
			return 0;
		}

		/// <summary>
		/// Returns true for every self/target pair without inspecting either building.
		/// </summary>
		public override bool IsEffected (BuildingModel self, BuildingModel target)
		{
			return true;
		}
	}
}
