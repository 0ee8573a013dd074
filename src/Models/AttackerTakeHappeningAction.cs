/*
 * Starts a happening on a building, with an extension method that builds the action and executes
 * it. ExecuteImpl refuses when the building is missing or already has a happening. Otherwise,
 * inside a Modify scope tagged HAPPENING_START, it builds a BuildingHappeningModel and hands it to
 * StartHappening. The model is built from the stored def, the current time, a random number, the
 * building's hash, empty reward lists and an empty friend reward.
 */
using System;
using System.Collections.Generic;
using President.Models.Defs;

namespace President.Models {
    /// <summary>
    /// 建物がハプニングを開始
    /// </summary>
    [MultiPlayAction(false)]
    [PresidentAction(ActionType.Attacker_takeHappening, "指定建物にハプニングを発生させる")]
    public class AttackerTakeHappeningAction : AttackerAction {
        [SerializableField("happeningParamId", "ハプニングパラメータ")]
        public Def<HappeningParamDef>.Ref happeningParam;

        /// <summary>
        /// シリアライズ時に利用するコンストラクタ
        /// </summary>
        public AttackerTakeHappeningAction() {
        }

        /// <summary>
        /// The base class receives both the attacker and the building. Only the happening def is
        /// stored here.
        /// </summary>
        public AttackerTakeHappeningAction( AttackerModel attacker, BuildingModel building, HappeningParamDef happening ) : base( attacker, building ) {
            this.happeningParam = happening.Reference;
        }

        /// <summary>
        /// 実際の処理を行います
        /// </summary>
        /// <returns></returns>
        public override bool ExecuteImpl(UserModel user) {
            var building = GetValue(user.buildings);

            // Prevents a second happening from overlapping one already running on the building.
            if (building == null || building.hasHappening) {
                return false;
            }

            // ここでの処理は AttackerShouldTakeHappeningActionExtensions.CheckHappeningShouldStart に依存するため
            // もし変更する場合はCheckHappeningShouldStartで返すようにしてCheckSchedules経由で呼び出されるようにする必要がある。
            using ( user.buildings.Modify( building, true, BuildingModel.EventType.HAPPENING_START ) ) {
                // The integer overload of Random.Range excludes its upper bound, giving 0 to
                // 999999. This value is drawn at execution time and is not stored in the action.
                var happening = new BuildingHappeningModel( 
                    this.happeningParam.Value,
                    TimeProvider.time,
                    UnityEngine.Random.Range(0, 1000000),
                    building.hash,
                    0,
                    new List<Reward>(),
                    new HappeningModel.FriendReward());

                // ハプニングを構築と実行
                building.StartHappening(happening);
            }

            return true;
        }
    }

    internal static class AttackerTakeHappeningActionExtensions {
        public static AttackerTakeHappeningAction TakeAttackerHappening( this IHasUserExecutor user, AttackerModel attacker, BuildingModel building, HappeningParamDef happening ) {
            return user.Execute( new AttackerTakeHappeningAction( attacker, building, happening ) );
        }
    }
}
