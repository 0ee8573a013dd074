/*
 * Implements an active skill that removes one random building of the configured kinds from the
 * user's allowed area. GetDestroyBuildings finds the candidates, and both HasEffect and Invoke use
 * it. A candidate must be one of the listed definitions and must overlap either the inviolable
 * area or the user's area range. A blank building qualifies only when its definition is an object.
 * Invoke picks one candidate by index and runs the removal through PriceCheck, or shows the first
 * not-invokable message when none qualify.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.Models.Skills
{
    [SubClass(SkillType.DESTROY_BUILDING_OBJECT_RANDOM)]
    [StaticSerializable]
    public class DestroyBuildingObjectRandom : BuildingActiveSkill, IStaticSerializable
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
            m_DescDef = (value == null || value.isNull) ? null : new Def<ActiveSkillDef>.Ref(new XorInt(System.Convert.ToInt32(value.intValue), ctx));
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
            return string.Format(descDef.description);
        }

        public override SkillTargetType skillTargetType { get { return SkillTargetType.NONE; } }

        public override bool HasEffect(UserModel user, BuildingModel building)
        {
            // Candidates are checked before base.HasEffect, so an empty list decides the result
            // without consulting the base class.
            return GetDestroyBuildings(user, building).Any() && base.HasEffect(user, building);
        }

        public List<BuildingModel> GetDestroyBuildings(UserModel user, BuildingModel building)
        {
            // The bounds come from the inviolable area when present, otherwise from the user's
            // area range, just as in placement.
            var area = Session.current.GetInviolableArea(user);
            var invalidRange = area == null ? user.area.range : area.rect;
            var xMin = invalidRange.x;
            var yMin = invalidRange.y;
            var xMax = invalidRange.maxX;
            var yMax = invalidRange.maxY;

            //削除可能及び削除範囲内の建物を取得
            var destroyBuildings = new List<BuildingModel>();
            // Candidates are every building returned by user.buildings.Gets for each configured
            // definition.
            foreach (var buildingModel in skillParam.buildingIds.SelectMany(def => user.buildings.Gets(def)))
            {
                // halfX and halfZ are the extent beyond pos along each axis, which is shape minus
                // one. When rotation is set, the shape's axes are swapped. A 3×2 footprint rotated
                // covers 1 extra tile in x and 2 in z.
                var halfX = buildingModel.shape.x - 1f;
                var halfZ = buildingModel.shape.y - 1f;
                if (buildingModel.rotation)
                {
                    halfX = buildingModel.shape.y - 1f;
                    halfZ = buildingModel.shape.x - 1f;
                }

                // The four checks drop a building only when it lies entirely outside the bounds,
                // so partial overlap is enough. With pos.x=8, shape.x=3 and xMin=10, 8+2=10 is not
                // below 10, so the building is kept.
                if (buildingModel.pos.x + halfX < xMin)
                {
                    continue;
                }

                if (buildingModel.pos.y + halfZ < yMin)
                {
                    continue;
                }

                if (buildingModel.pos.x > xMax)
                {
                    continue;
                }

                if (buildingModel.pos.y > yMax)
                {
                    continue;
                }

                // A blank building that is in range is kept only when its definition is marked as
                // an object. Otherwise it is skipped.
                if (buildingModel is BlankBuildingModel)
                {
                    var blankBuilding = buildingModel as BlankBuildingModel;

                    if (blankBuilding.def.isObject)
                    {
                        destroyBuildings.Add(blankBuilding);
                    }
                    
                    continue;
                }
                destroyBuildings.Add(buildingModel);
            }
            return destroyBuildings;
        }

        public override void Invoke(UserModel user, BuildingModel building)
        {
            var destroyBuildings = GetDestroyBuildings(user, building);
            if (destroyBuildings.Any())
            {
                // UnityEngine.Random.Range with int arguments excludes the upper bound, so index
                // falls in 0 to Count-1. This is valid because the list was just checked to be
                // non-empty.
                var index = UnityEngine.Random.Range(0, destroyBuildings.Count());
                var destroyBuilding = destroyBuildings[index];

                // Removal of the chosen building happens inside the first callback of PriceCheck,
                // with building.PrepareActiveSkill passed as the second callback.
                PriceCheck(user, building,
                    () => user.GetDestroyBuildingObjectRandomActiveSkill(building, destroyBuilding),
                    building.PrepareActiveSkill);
            }
            else
            {
                var message = descDef.staff.notInvokableMessages[0];
                GameUI.Instance.ShowAlertDialog(message, () => { });
                building.PrepareActiveSkill();
            }
        }

        /// <summary>
        /// cameraTime and removeTime are int delays for the removal. buildingIds lists the
        /// definitions that may be removed.
        /// </summary>
        public class BuildingsSkillParam
        {
            [SerializableField("cameraTime", "カメラの移動タイム")] protected XorInt m_cameraTime;
            [SerializableField("removeTime", "削除遅延タイム")] protected XorInt m_removeTime;
            /// <summary>
            /// When this key is missing the list stays null. buildingIds then yields an empty list,
            /// so no candidates are found, HasEffect returns false, and Invoke shows the alert.
            /// </summary>
            [TemporaryOptional] [SerializableField("buildingIds", "削除対象")] protected List<Def<BuildingDef>.Ref> m_buildingIds;

            public int cameraTime { get { return m_cameraTime; } }
            public int removeTime { get { return m_removeTime; } }

            public List<BuildingDef> buildingIds
            {
                get
                {
                    // A new list of resolved definitions is built on every read, and
                    // GetDestroyBuildings reads it once per call.
                    return m_buildingIds == null
                        ? Enumerable.Empty<BuildingDef>().ToList()
                        : m_buildingIds
                            .Select(x => x.Value)
                            .ToList();
                }
            }
        }
    }
}
