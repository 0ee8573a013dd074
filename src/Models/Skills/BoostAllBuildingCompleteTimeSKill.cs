/*
 * Implements an active building skill whose use is allowed only while some building in the current
 * session is unfinished or mid-promotion. Invoke re-checks that condition, then runs the price
 * check and boosts completion of all of the user's buildings. If the condition fails, it shows an
 * alert instead. The serialized TimeSpan parameter only feeds the description text.
 */
using UnityEngine;
using System;
using System.Linq;



using President.Models;
using President.Models.Defs;



namespace President.Models.Skills
{
	/// <summary>
	/// [ドキュメント参照：【仕様】PU2期　全体仕様_α版.xlsx シート:スキル一覧]
	/// 更新領域：（Ⅱ）施設速度UPスキル
	/// 機能説明：現在作成中の施設がある場合は、その施設の完成速度をTime％アップできる。
    ///           現在建築中の施設がない場合は、任意で一つの施設の完成時間をTime％だけ減らせる。
    ///           （（）はアビリティレベルアップによる効果）
	/// 効果：施設速込み：Time％
	/// パラメータ：Time＝ 20％(+5％/lv)
	/// </summary>
	[StaticSerializable]
	[SubClass(SkillType.BOOST_ALL_BUILDING_COMPLETE_TIME)]
	public class BoostAllBuildingCompleteTimeSKill : BuildingActiveSkill 
	{
		/// <region name="パラメータ"/>
		public class BuildingsSkillParam
		{
            
            #region serialize

			/// <summary>
			/// 時短割合
			/// </summary>
			[SerializableField("time", "時短割合")]
			protected TimeSpan		m_time;
            
			#endregion

        	/// <summary>
			/// constructor.
			/// </summary>
			public BuildingsSkillParam() 
			{
			}

			public TimeSpan time
			{
				get { return this.m_time; }
			}
		}

        /// <summary>
        /// アクティブスキルパラメーター
        /// </summary>
        [SerializableField("skillParam", "アクティブスキルパラメーター")]
        protected BuildingsSkillParam m_skillParam;
		
		public BuildingsSkillParam skillParam
		{
			get { return this.m_skillParam; }
		}
        
        protected override string GetDescription()
        {
            // The TimeSpan is passed as the first format argument, so it appears in its default
            // string form.
            return string.Format(descDef.description, this.skillParam.time);
        }

		/// <summary>
        /// 発動条件チェック(On Skill)
        /// </summary>
        /// <returns>発動可能なら<c>true</c></returns>
        public override bool HasEffect(UserModel user, BuildingModel building)
        {
            // 作成中の施設が無い
            // 考えられるケース　
            // 建築不能の施設(成長可能かつ未作成状態)がある。
            // 昇格可能な施設がある。
            // 上記以外
            Buildings buildings = Session.current.buildings;
            // Because && binds tighter than ||, a building matches either if it is neither
            // completable nor completed, or if it is promoting but its promotion is not yet
            // completable.
            var checkBuildings = buildings.Where(
                x => !x.isCompletable && !x.completed || x.isPromoting && !x.isPromotionCompletable);
            // Buildings come from the session, not from the passed building, and the base check
            // must also pass.
            return checkBuildings.Any() && base.HasEffect(user, building);
        }
		/// <summary>
		/// Invoke the specified user and building.
		/// </summary>
		/// <param name="user">User.</param>
		/// <param name="building">Building.</param>
        public override void Invoke(UserModel user, BuildingModel building)
        {
			if(this.HasEffect(user, building))
            {
                // The second callback also calls PrepareActiveSkill, as the failure branch below
                // does.
                PriceCheck(user, building,
                    // スキル発動
                    () => {
                        user.BoostCompleteAllBuildings(building);
                    },
                    () => building.PrepareActiveSkill());
			}
			else
            {
				// This takes only the first message, so an empty list would throw here.
				string description = descDef.staff.notInvokableMessages[0];
				GameUI.Instance.ShowAlertDialog(description, () => {});
                building.PrepareActiveSkill();
			}
        }
	}
}
