/*
 * Defines items a building parameter produces on its own over a set time, and the maths that turns
 * elapsed production time into collectable counts. Records are deserialized key by key and found
 * through the building-parameter indexer, and the rate and count methods use only the first record
 * for a building. GetNumOfCollectableGenerateItem feeds GetConclusiveItemCount, while the offline
 * variant uses the same ratio uncapped but limited by free item capacity. GetAmountOfChangeItem
 * separately sums flat and percentage bonuses from supporters and area passive skills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace President.Models.Defs
{
    [StaticSerializable, Describe("勝手に生産が始まる資産アイテム")]
    public class BuildingGenerateItemDef : Def<BuildingGenerateItemDef>, IStaticSerializable, IBelongsToBuildingParameter
    {
        [SerializableField("buildingParamId")]
        protected Def<BuildingParameterDef>.Ref m_building;

        [SerializableField("itemId")]
        protected Def<ItemDef>.Ref m_item;

        [SerializableField("time")]
        protected ScalableTimeSpan m_time;

        [NotEmpty]
        [SerializableField("count")]
        protected XorInt m_count;

        [SerializableField("bonusId"), Optional]
        protected Def<ItemDef>.Ref m_bonusItem;

        /// <summary>
        /// Optional; stays 0 when the rate key is absent because Deserialize only assigns it after
        /// a successful TryPush.
        /// </summary>
        [SerializableField("rate"), Optional]
        protected XorFloat m_rate = 0;

        [SerializableField("soundName")]
        protected TranslateModel m_soundName;

        /// <summary>
        /// Explicit interface member so the same parameter is exposed both as buildingParam and as
        /// building.
        /// </summary>
        BuildingParameterDef IBelongsToBuildingParameter.buildingParam { get { return building; } }
        public BuildingParameterDef building { get { return m_building.Value; } }
        public ItemDef item { get { return m_item.Value; } }
        public ScalableTimeSpan time { get { return m_time; } }
        public int count { get { return m_count; } }
        public ItemDef bonusItem { get { return m_bonusItem.Value; } }
        public float rate { get { return m_rate; } }

        public string soundName { get { return m_soundName; } }

        public static IEnumerable<BuildingGenerateItemDef> Get(BuildingParameterDef building)
        {
            return Indexer<BuildingParameterIndexer>().Get<BuildingGenerateItemDef>(building);
        }

        public override void Validate()
        {
            base.Validate();
        }

        private static DicKey __m_building = new DicKey("buildingParamId");
        private static DicKey __m_item = new DicKey("itemId");
        private static DicKey __m_time = new DicKey("time");
        private static DicKey __m_count = new DicKey("count");
        private static DicKey __m_bonusItem = new DicKey("bonusId");
        private static DicKey __m_rate = new DicKey("rate");
        private static DicKey __m_soundName = new DicKey("soundName");
        private static DicKey __m_id = new DicKey("id");
        private static DicKey __m_compatibleVersion = new DicKey("v");
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            IDeserializationRoot __root = null;
            __root = dic.Push(__m_building); m_building = __root != null && !__root.isNull ? new Def<BuildingParameterDef>.Ref(new XorInt(System.Convert.ToInt32(__root.intValue), ctx)) : null; dic.Pop();
            __root = dic.Push(__m_item); m_item = __root != null && !__root.isNull ? new Def<ItemDef>.Ref(new XorInt(System.Convert.ToInt32(__root.intValue), ctx)) : null; dic.Pop();
            // Time and sound name are nested objects, rebuilt by ObjSerializer from the pushed
            // node.
            __root = dic.Push(__m_time); m_time = (ScalableTimeSpan)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(ScalableTimeSpan), __root); dic.Pop();
            __root = dic.Push(__m_count); m_count = new XorInt(__root.intValue, ctx); dic.Pop();
            if(dic.TryPush(__m_bonusItem)){__root = dic; m_bonusItem = __root != null && !__root.isNull ? new Def<ItemDef>.Ref(new XorInt(System.Convert.ToInt32(__root.intValue), ctx)) : null; dic.Pop();}
            if(dic.TryPush(__m_rate)){__root = dic; m_rate = new XorFloat(__root.floatValue, ctx); dic.Pop();}
            __root = dic.Push(__m_soundName); m_soundName = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), __root); dic.Pop();
            __root = dic.Push(__m_id); m_id = new XorInt(__root.intValue, ctx); dic.Pop();
            if(dic.TryPush(__m_compatibleVersion)){__root = dic; m_compatibleVersion = new XorInt(__root.intValue, ctx); dic.Pop();}
        }
    }

    public static class BuildingGenerateItemExtension
    {
        public static BuildingGenerateItemDef GetGenerateItem(this IHasBuildingParameter building)
        {
            return GetGenerateItems(building).FirstOrDefault();
        }

        public static IEnumerable<BuildingGenerateItemDef> GetGenerateItems(this IHasBuildingParameter building)
        {
            return BuildingGenerateItemDef.Get(building.buildingParam);
        }

        public static bool HasGenerateItem(this IHasBuildingParameter building)
        {
            return GetGenerateItems(building).Any();
        }

        public static float GetRateOfGenerateItem(this BuildingModel model)
        {
            var generateItem = GetGenerateItems(model).FirstOrDefault();
            if (generateItem == null)
                return 0;

            // Ticks are divided as doubles so the fraction is not truncated; 30 minutes into a
            // 60-minute period gives 0.5, and 90 minutes is capped to 1.
            return Mathf.Min(1,(float)((double)model.timeElapsedForProduce.Ticks / generateItem.time.Ticks));
        }

        //完成待ちの待ち時間と収穫可能個数を取得する
        public static CTuple<TimeSpan, int> GetConclusiveItemCount(this BuildingModel building)
        {
            var generateItem = GetGenerateItems(building).FirstOrDefault();
            // Computed before the null check; it already returns 0 when there is no generated
            // item.
            var numCollectable = GetNumOfCollectableGenerateItem(building);
            //負値にならないようにする
            var count = Mathf.Max(0, numCollectable);

            if (generateItem == null)
                return new CTuple<TimeSpan, int>(TimeSpan.Zero, 0);

            // Remaining time is the elapsed time, capped at one period, minus the share already
            // turned into items; the per-item share is integer tick division, so it rounds down.
            // With a 60-minute period, a count of 4 and 50 minutes elapsed, 3 items are
            // collectable at 15 minutes each, so 50 - 45 = 5 minutes carry toward the next item.
            var diffTimeSpan =
                TimeSpan.FromTicks(Math.Min(building.timeElapsedForProduce.Ticks, generateItem.time.Ticks)) -
                //TICK単位では割り切れないので天引きする
                TimeSpan.FromTicks(generateItem.time.Ticks / building.GetGenerateItemCount() * numCollectable);
            return new CTuple<TimeSpan, int>(diffTimeSpan, count);
        }

        public static int GetNumOfCollectableGenerateItem(this BuildingModel model)
        {
            var generateItem = GetGenerateItems(model).FirstOrDefault();
            if(generateItem == null)
                return 0;

            // Elapsed over period in milliseconds, capped at 1, so the result never exceeds one
            // full period's count; the product is floored, e.g. 4 × 50/60 = 3.33 gives 3.
            var rate = Mathf.Min(1,(float)(model.timeElapsedForProduce.TotalMilliseconds / generateItem.time.TotalMilliseconds));
            var count = (int)(Mathf.Floor(model.GetGenerateItemCount() * rate));

            return count;
        }

        public static int GetNumOfCollectableGenerateItemOffline(
            this BuildingModel model, TimeSpan totalTime, UserModel user)
        {
            var generateItem = GetGenerateItems(model).FirstOrDefault();
            if(generateItem == null)
                return 0;

            // Unlike the online count the rate is not capped at 1, so a long absence can yield
            // several periods' worth, limited instead by free capacity: with a 60-minute period,
            // count 4 and 150 minutes away, floor(10) = 10, but capacity 20 with 14 held gives 6.
            var rate = (float)(totalTime.TotalMilliseconds / generateItem.time.TotalMilliseconds);
            var count = Mathf.Min(
                (int)Mathf.Floor(model.GetGenerateItemCount() * rate),
                user.items.capacity - user.items.GetCount()
            );
            return count;
        }

        //指定したアイテムの数を指定数に応じて加算する
        public static int GetAmountOfChangeItem(this BuildingModel building, int baseItemNum)
        {
            var sumValue = 0;
            var sumRate = 0f;

            // Supporter bonuses only count when the version context is compatible with the
            // passive-skill effect version.
            if (VersionContext.IsCompatibleWith(App.VersionNumber.EffectAddGenerateItemPassiveSkill))
            {
                //本営にかけられているスキルを取得して加算分を返す
                foreach (var supporter in building.supporters)
                {
                    int value, rate;
                    // Each supporter reports a flat value and a percentage rate for this building
                    // through the out parameters.
                    supporter.GetIncreaseItemEffectedValue(building, out rate, out value);
                    sumValue += value;
                    sumRate += rate;
                }
            }

            // Building types flagged with disableProductGenerateSkill get no area skill bonus.
            if(!building.def.type.disableProductGenerateSkill)
            {
                //でかくする or 豊かにする を取得して追加分を返す
                IEnumerable<President.Models.Skills.IAreaItemPassiveSkill> Predicate(BuildingModel model) =>
                    model.availablePassiveSkills
                         .OfType<President.Models.Skills.IAreaItemPassiveSkill>()
                         .Where(s =>s.IsEffected(model, building));

                // Predicate picks, for each available building with area-effect skills, the skills
                // of that kind that affect this building; SelectMany flattens them into one list.
                var effectedEnlargeTheBuildingSkills = new List<President.Models.Skills.IAreaItemPassiveSkill>();
                effectedEnlargeTheBuildingSkills.AddRange(
                    Session.current.buildings.areaItemEffectivePassiveSkills.GetAll()
                                             .Available()
                                             .SelectMany(Predicate)
                );

                foreach (var s in effectedEnlargeTheBuildingSkills)
                {
                    sumValue += s.GetItemValue();
                    sumRate += s.GetItemRate();
                }
            }

            // Flat values are added as they are; rates are percentages of baseItemNum rounded to
            // an int: base 10, values summing to 2 and rates to 30 give 2 + round(3) = 5.
            var total = sumValue + Mathf.RoundToInt((baseItemNum * (float)sumRate) / 100f);
            return total;
        }
    }
}
