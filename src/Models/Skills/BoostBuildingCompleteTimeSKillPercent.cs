/*
 * Rate-based active skill that shortens completion for buildings inside the invoking building's
 * effect area. HasEffect filters session buildings to unfinished construction or non-completable
 * promotions whose area collides with that effect area, then applies the base check. Invoke
 * repeats the check. If it passes, Invoke gives PriceCheck a BoostCompletePercentBuildings
 * callback and a PrepareActiveSkill callback. If it fails, Invoke alerts and calls
 * PrepareActiveSkill directly.
 */
using System.Linq;



using President.Models.Defs;

namespace President.Models.Skills
{
	///<summary>
	///<para>特定の建設物の解体/建設を時短する</para>
	///<para>影響対象は建設中かつactiveCompletableである建物に限る（アクティブ時短でしか時短できない建物は含まれない）</para>
	///<para>当該建設物の影響範囲内にある建設物を対象とする</para>
	///</summary>
	[StaticSerializable][SubClass(SkillType.BOOST_BUILDING_COMPLETE_TIME_BY_RATE)]
	public class BoostBuildingCompleteTimeSKillPercent : BuildingActiveSkill
	{
		#region 定数
		public class BuildingsSkillParam
		{
			[SerializableField("rate", "時短割合")]
			protected int m_rate;

			public int rate{
				get{return m_rate;}
			}
		}
		#endregion
		
		#region インスタンス変数
    	///<summary>
		///<para>アクティブスキルパラメーター</para>
		///</summary>
		[SerializableField("skillParam", "アクティブスキルパラメーター")]
		protected BuildingsSkillParam m_skillParam;
		#endregion

		#region プロパティ
		public BuildingsSkillParam skillParam{
			get{
				return m_skillParam;
			}
		}
		#endregion

		#region パブリックメソッド
		///<summary>
		///<para>使用効果</para>
		///</summary>
		protected override string GetDescription()
		{
			// The integer rate fills the template's {0}, so a rate of 25 appears as 25.
			return string.Format(descDef.description, skillParam.rate);
		}

		///<summary>
		///<para>効果が有るか(適用したら効果のある時短対象の建物はあるか)</para>
		///</summary>
		public override bool HasEffect(UserModel user, BuildingModel building)
		{
			// The effect area is fetched once and reused for every collision test in the query
			// below.
			var area = building.GetEffectArea();
			var buildings = from x
							in Session.current.buildings
							where (!x.isCompletable && !x.completed) || (x.isPromoting && !x.isPromotionCompletable)
							where area.IsCollided(x.GetArea())
							select x;

			return buildings.Any() && base.HasEffect(user, building);
		}

		public override void Invoke(UserModel user, BuildingModel building)
		{
			if (this.HasEffect(user, building))
			{
				PriceCheck(
					user,
					building,
					()=>{
						BoostBuildingCompleteTimeActionExtensions.BoostCompletePercentBuildings(user, building);
					},
					()=>{
						building.PrepareActiveSkill();
					});
			}
			else
			{
				// 通常はここまで到達しない。いわば二度押し対策
				// シンプルなエラーダイアログを表示
				GameUI.Instance.ShowAlertDialog(descDef.staff.notInvokableMessages[0], ()=>{});
				// Reached only when HasEffect is false; preparation is reset here as well, so the
				// skill state matches the other branch.
				building.PrepareActiveSkill();
			}
		}
		#endregion
	}
}
