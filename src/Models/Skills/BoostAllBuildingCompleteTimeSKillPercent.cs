/*
 * Rate-based active skill that shortens completion for buildings across the whole current session,
 * with no area filter. HasEffect checks whether any building still qualifies and also requires the
 * base check. Invoke runs HasEffect again. If it passes, Invoke gives PriceCheck two callbacks:
 * one applies the boost and one calls PrepareActiveSkill. If it fails, Invoke shows an alert and
 * calls PrepareActiveSkill directly.
 */
using System.Linq;



using President.Models.Defs;

namespace President.Models.Skills
{
	///<summary>
	///<para>特定の建設物の解体/建設を時短する</para>
	///<para>影響対象は建設中かつactiveCompletableである建物に限る（アクティブ時短でしか時短できない建物は含まれない）</para>
	///<para>影響範囲のフィルターなし</para>
	///</summary>
	[StaticSerializable][SubClass(SkillType.BOOST_ALL_BUILDING_COMPLETE_TIME_BY_RATE)]
	public class BoostAllBuildingCompleteTimeSKillPercent : BuildingActiveSkill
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
			// The rate fills the template's {0} as a plain integer, so a rate of 30 appears as 30.
			return string.Format(descDef.description, skillParam.rate);
		}

		///<summary>
		///<para>効果が有るか(適用したら効果のある時短対象の建物はあるか)</para>
		///</summary>
		public override bool HasEffect(UserModel user, BuildingModel building)
		{
			// && binds before ||, so a building qualifies when it is neither completable nor
			// completed, or when it is promoting with isPromotionCompletable false.
			var buildings = from x
							in Session.current.buildings
							where !x.isCompletable && !x.completed || x.isPromoting && x.isPromotionCompletable == false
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
						BoostBuildingCompleteTimeActionExtensions.BoostCompletePercentAllBuildings(user, building);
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
				// This call runs on both branches, so the building's skill preparation happens
				// whether or not the boost went ahead.
				building.PrepareActiveSkill();
			}
		}
		#endregion
	}
}
