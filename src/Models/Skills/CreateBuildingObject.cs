/*
 * Implements an active skill that places new buildings on free tiles inside the user's allowed
 * area. Invoke works in three stages. First it collects empty, normal-ground positions inside
 * either the inviolable area or the user's area range. Next it filters the configured building
 * definitions so that a mining building already owned is dropped. Finally it pairs up to count
 * random positions with random definitions and passes the pairs to the user through PriceCheck. If
 * there are too few positions or no definitions are left, it shows the first not-invokable message
 * and re-prepares the skill instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.Models.Skills
{
    [SubClass(SkillType.CREATE_BUILDINGS)]
    [StaticSerializable]
    public class CreateBuildingObject : BuildingActiveSkill, IStaticSerializable
    {
        [SerializableField("skillParam", "アクティブスキルパラメーター")] protected BuildingsSkillParam m_skillParam;
        public BuildingsSkillParam skillParam { get { return m_skillParam; } }

        #region augment

        private static readonly DicKey __m_skillParam = new DicKey("skillParam");
        private static readonly DicKey __m_DescDef = new DicKey("skillId");
        private static readonly DicKey __m_coolTime = new DicKey("coolTime");
        private static readonly DicKey __m_price = new DicKey("price");
        private static readonly DicKey __m_coefficient = new DicKey("coefficient");
        private static readonly DicKey __m_description = new DicKey("description");
        private static readonly DicKey __m_enabledSceneType = new DicKey("enabledSceneType");

        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            IDeserializationRoot value;

            value = dic.Push(__m_skillParam);
            m_skillParam = (BuildingsSkillParam)ObjSerializer.DeserializeImpl(ctx, typeof(BuildingsSkillParam), value);
            dic.Pop();

            value = dic.Push(__m_DescDef);
            m_DescDef = (value == null || value.isNull) ? null : new Def<ActiveSkillDef>.Ref(new XorInt(Convert.ToInt32(value.intValue), ctx));
            dic.Pop();

            value = dic.Push(__m_coolTime);
            m_coolTime = (ScalableTimeSpan)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(ScalableTimeSpan), value);
            dic.Pop();

            if (dic.TryPush(__m_price))
            {
                value = dic;
                m_price = (PriceModel)ObjSerializer.DeserializeImpl(ctx, typeof(PriceModel), value);
                dic.Pop();
            }

            if (dic.TryPush(__m_coefficient))
            {
                value = dic;
                m_coefficient = new XorFloat(value.floatValue, ctx);
                dic.Pop();
            }

            if (dic.TryPush(__m_description))
            {
                value = dic;
                m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), value);
                dic.Pop();
            }

            if (dic.TryPush(__m_enabledSceneType))
            {
                value = dic;
                m_enabledSceneType = (SkillInvokeSceneType)(int)ObjSerializer.DeserializeEnum(ctx, typeof(SkillInvokeSceneType), value);
                dic.Pop();
            }
        }

        #endregion

        protected override string GetDescription()
        {
            // Unlike the sibling skills, the description receives skillParam.count as a format
            // argument.
            return string.Format(descDef.description, skillParam.count);
        }

        public override SkillTargetType skillTargetType { get { return SkillTargetType.NONE; } }

        public override void Invoke(UserModel user, BuildingModel building)
        {
            var area = Session.current.GetInviolableArea(user);
            // An inviolable area, when one exists, replaces the user's own area range as the
            // placement bounds.
            var invalidRange = area == null ? user.area.range : area.rect;
            var xMin = invalidRange.x;
            var yMin = invalidRange.y;
            var xMax = invalidRange.maxX;
            var yMax = invalidRange.maxY;

            var buildings = user.buildings;
            // The bounds are inclusive at both ends. With x=2 and maxX=5, columns 2, 3, 4 and 5
            // all qualify. Only tiles whose ground type is NORMAL are kept.
            var emptyPositions = buildings
                .collisionMap
                .GetEmptyPositions()
                .Where(pos => pos.x >= xMin && pos.x <= xMax && pos.y >= yMin && pos.y <= yMax)
                .Where(p => buildings.groundInfo.GetAt((int)p.x, (int)p.y) == GroundType.NORMAL)
            .ToList();

            var emptyPositionCount = emptyPositions.Count;
            // This check compares against the full count before mining definitions are filtered
            // out. With count 3 and only 2 free tiles, the skill refuses outright and does not
            // place 2.
            if (emptyPositionCount < skillParam.count)
            {
                var message = descDef.staff.notInvokableMessages[0];
                GameUI.Instance.ShowAlertDialog(message, () => { });
                building.PrepareActiveSkill();
                return;
            }

            //マイニング系のリストをフィルタリングする
            var buildingDef = skillParam.buildingIds
                .Where(b =>
                    {
                        if (!b.isMining)
                        {
                            //マイニング以外なら通す
                            return true;
                        }

                        //マイニング系で1つも持っていない場合のみtrue
                        return buildings.userBuildings[user].All(ub => ub.buildingId != b.id);
                    })
            .ToList();

            // If every configured definition was a mining building the user already owns, nothing
            // can be placed, so the same alert path is used.
            if (!buildingDef.Any())
            {
                var message = descDef.staff.notInvokableMessages[0];
                GameUI.Instance.ShowAlertDialog(message, () => { });
                building.PrepareActiveSkill();
                return;
            }

            var createBuildings = new Dictionary<UnityEngine.Vector2, BuildingDef>();
            // The loop can end early when either list runs out, so fewer than count buildings may
            // be created. For example, with count 3 and only one mining definition, the first pass
            // uses and removes it, and the second pass breaks, leaving a single entry.
            for (var i = 0; i < skillParam.count; i++)
            {
                if (emptyPositions.Count <= 0 || buildingDef.Count <= 0)
                {
                    break;
                }

                var vec = emptyPositions.Choose();
                // Removing the chosen tile prevents two buildings from being assigned to the same
                // position.
                emptyPositions.Remove(vec);

                var bDef = buildingDef.Choose();
                if (bDef.isMining)
                {
                    //マイニング系は1度だけしか追加しない
                    buildingDef.Remove(bDef);
                }

                // Positions are keyed as Vector2, so each tile maps to exactly one definition.
                createBuildings.Add(new UnityEngine.Vector2(vec.x, vec.y), bDef);
            }

            // The map of placements is built before PriceCheck is called, and the actual creation
            // happens only inside its first callback.
            PriceCheck(user, building,
                () => user.GetCreateBuildingObjectRandomActiveSkill(building, createBuildings),
                building.PrepareActiveSkill);
        }

        /// <summary>
        /// Holds the candidate building definitions and how many buildings to place. count defaults
        /// to 1 when the key is absent.
        /// </summary>
        public class BuildingsSkillParam
        {
            [SerializableField("buildingIds", "削除対象")] protected List<Def<BuildingDef>.Ref> m_buildingIds;
            [SerializableField("count")] [Optional] protected XorInt m_count = 1;
            /// <summary>
            /// A null list gives an empty result rather than null. A new list of resolved
            /// definitions is built on every read.
            /// </summary>
            public List<BuildingDef> buildingIds
            {
                get
                {
                    return m_buildingIds == null
                        ? Enumerable.Empty<BuildingDef>().ToList()
                        : m_buildingIds
                            .Select(x => x.Value)
                            .ToList();
                }
            }

            public int count { get { return m_count;} }
        }
    }
}
