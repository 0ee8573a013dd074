/*
 * Active building skill that removes up to a configured count of randomly chosen buildings of
 * listed kinds. Candidates are the user's own buildings that lie inside both this building's
 * effect area and the user's bounding area. GetDestroyBuildings builds the candidate list, and
 * HasEffect uses that list to decide whether the skill can run. Invoke rebuilds the list, draws
 * the targets at random and hands them to the user model through PriceCheck.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using President.Models.Defs;
namespace President.Models.Skills
{
    /// <summary>
    /// 指定範囲内のランダムなオブジェクトを削除する
    /// </summary>
    [SubClass(SkillType.DESTROY_BUILDING_OBJECT_RANDOM_RANGE)]
    [StaticSerializable]
    public class DestroyBuildingObjectRandomRange : BuildingActiveSkill
    {
        [SerializableField("skillParam", "アクティブスキルパラメーター")]
        protected BuildingsSkillParam m_skillParam;

        /// <summary>
        /// アクティブスキルパラメーター
        /// </summary>
        public BuildingsSkillParam skillParam { get { return m_skillParam; } }

        /* 親メソッドを呼び出していない */
        protected override string GetDescription()
        {
            // The single argument fills the {0} placeholder of the description with the removal
            // count.
            return string.Format(descDef.description, skillParam.count);
        }

        public override SkillTargetType skillTargetType { get { return SkillTargetType.NONE; } }

        /// <summary>
        /// 実行可能か判定処理
        /// </summary>
        /// <param name="user">使用者</param>
        /// <param name="building">使用建物</param>
        public override bool HasEffect(UserModel user, BuildingModel building)
        {
            // Candidates are checked first, so the base rule runs only when at least one building
            // can be removed.
            return GetDestroyBuildings(user, building).Any() && base.HasEffect(user, building);
        }

        /// <summary>
        /// 削除対象のオブジェクトを取得する
        /// </summary>
        public List<BuildingModel> GetDestroyBuildings(UserModel user, BuildingModel building)
        {
            var inviolablearea = Session.current.GetInviolableArea(user);
            // With an inviolable area only its rectangle bounds the candidates; otherwise the
            // user's whole area range does.
            var userArea = inviolablearea == null ? user.area.range : inviolablearea.rect;

            // Gathers the user's own buildings of each listed kind that collide with this
            // building's effect area; with no kinds configured this is empty.
            var objs =
                skillParam.buildingIds.SelectMany(def => user.buildings.Gets(def))
                .Where(x => building.GetEffectArea().IsCollided(x.GetArea()));

            List<BuildingModel> result = new List<BuildingModel>();
            foreach (var obj in objs)
            {
                // Offset from the anchor tile to the far tile, swapped when rotated: shape (3,2)
                // rotated gives width 1 and height 2, so at pos (10,5) it covers x 10 to 11 and y
                // 5 to 7.
                float width = obj.shape.x - 1, height = obj.shape.y - 1;
                if (obj.rotation)
                {
                    width = obj.shape.y - 1;
                    height = obj.shape.x - 1;
                }

                // Skips only buildings lying wholly outside the bound, so one overlapping it by a
                // single tile is kept; with userArea.x at 12 the example above is skipped, since
                // 10 + 1 < 12.
                if (
                    obj.pos.x + width < userArea.x
                    || obj.pos.y + height < userArea.y
                    || obj.pos.x > userArea.maxX
                    || obj.pos.y > userArea.maxY
                    ) continue;

                // Blank buildings qualify only when their def marks them as objects; every other
                // building is kept.
                if (obj is BlankBuildingModel)
                {
                    var blank = obj as BlankBuildingModel;
                    if (blank.def.isObject)
                        result.Add(blank);
                }
                else
                {
                    result.Add(obj);
                }
            }
            return result;
        }

        /// <summary>
        /// 削除する
        /// </summary>
        /// <param name="user">使用者</param>
        /// <param name="building">使用建物</param>
        public override void Invoke(UserModel user, BuildingModel building)
        {
            var buildings = GetDestroyBuildings(user, building);

            List<BuildingModel> targetBuildings = new List<BuildingModel>();

            // Each pick is removed so the same entry is not drawn again; the loop stops early when
            // Choose returns null, which can leave fewer than count targets.
            for (int i = 0; i < skillParam.count; i++)
            {
                var target = buildings.Choose();
                if (target == null) break;
                targetBuildings.Add(target);
                buildings.Remove(target);
            }

            if (targetBuildings.Any())
            {
                // The price is checked only when there is something to remove, and
                // PrepareActiveSkill goes to PriceCheck as its second callback.
                PriceCheck(user, building, () =>
                {
                    user.GetDestroyBuildingObjectRandomRangeActiveSkill(building, targetBuildings);
                }, building.PrepareActiveSkill);
            }
            else
            {
                // With no targets the first not-invokable message is shown and the building is
                // still reset through PrepareActiveSkill.
                var notInvokableMessage = descDef.staff.notInvokableMessages[0];
                GameUI.Instance.ShowAlertDialog(notInvokableMessage, () => { });
                building.PrepareActiveSkill();
            }
        }

        public class BuildingsSkillParam
        {
            [SerializableField("removeTime", "削除遅延タイム")]
            protected XorInt m_removeTime;

            /// <summary>
            /// 削除遅延タイム
            /// </summary>
            public int removeTime { get { return (int)m_removeTime; } }

            [SerializableField("count", "オブジェクト削除数")]
            protected XorInt m_count;

            /// <summary>
            /// オブジェクト削除数
            /// </summary>
            public int count { get { return (int)m_count; } }

            [SerializableField("buildingIds", "削除対象")]
            [TemporaryOptional]
            protected List<Def<BuildingDef>.Ref> m_buildingIds;

            /// <summary>
            /// Resolves the refs into a new list on every access; a null list gives an empty one,
            /// so the skill then has no candidates.
            /// </summary>
            public List<BuildingDef> buildingIds { get { return m_buildingIds == null ? Enumerable.Empty<BuildingDef>().ToList() : m_buildingIds.Select(x => x.Value).ToList(); } }
        }
    }
}
