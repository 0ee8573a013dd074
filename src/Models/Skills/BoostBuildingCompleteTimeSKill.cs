/*
 * Time-based active skill that shortens completion for buildings lying inside the invoking
 * building's effect area. HasEffect keeps session buildings that are unfinished construction or
 * non-completable promotions and whose area collides with that effect area. Invoke repeats this
 * check. If it passes, Invoke gives PriceCheck a BoostCompleteBuildings callback and a
 * PrepareActiveSkill callback. If it fails, Invoke shows the first not-invokable message.
 */
using System;
using System.Linq;



using President.Models.Defs;

namespace President.Models.Skills
{
	///<summary>
	///<para>特定の建設物の解体/建設を時短する</para>
	///<para>影響対象は建設中かつactiveCompletableである建物に限る（アクティブ時短でしか時短できない建物は含まれない）</para>
	///<para>当該建設物の影響範囲内にある建設物を対象とする</para>
	///</summary>
	[StaticSerializable][SubClass(SkillType.BOOST_BUILDING_COMPLETE_TIME)]
	public class BoostBuildingCompleteTimeSKill : BuildingActiveSkill
	{
		#region 定数
		public class BuildingsSkillParam
		{
			[SerializableField("time", "時短時間")]
			protected TimeSpan m_time;

			public TimeSpan time{
				get{return m_time;}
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
			// Because the template gives no format spec, the TimeSpan prints as [d.]hh:mm:ss, so
			// 90 minutes shows as 01:30:00.
			return string.Format(descDef.description, skillParam.time);
		}

		///<summary>
		///<para>効果が有るか(適用したら効果のある時短対象の建物はあるか)</para>
		///</summary>
		public override bool HasEffect(UserModel user, BuildingModel building)
		{
			var area = building.GetEffectArea();
			var buildings = from x
							in Session.current.buildings
							where (!x.isCompletable && !x.completed) || (x.isPromoting && !x.isPromotionCompletable)
							where area.IsCollided(x.GetArea())
							select x;

			// Any() stops at the first match, so one qualifying building in range is enough, and
			// the base check must pass as well.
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
						BoostBuildingCompleteTimeActionExtensions.BoostCompleteBuildings(user, building);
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
				building.PrepareActiveSkill();
			}
		}
		#endregion
	}
}
