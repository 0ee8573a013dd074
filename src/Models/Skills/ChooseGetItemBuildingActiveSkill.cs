/*
 * Defines a building skill that lets the player choose an item from a small random draw.
 * Deserialize loads the shared skill settings plus a parameter block that lists candidate items,
 * each with counts that depend on building level. GetItemList keeps the items whose count at the
 * building's current level is positive. It then draws up to three of them with a generator seeded
 * by the building's skill invoke time, so the same invoke time yields the same draw. Invoke only
 * enters ActiveSkillChooseState for the building; what happens after the choice is left to that
 * state.
 */
#define ERROR_LOG_ENABLED

using System.Linq;
using President.App;
using President.App.MainStates;
using President.Models.Defs;
using System;
using System.Collections.Generic;

namespace President.Models.Skills
{
    [SubClass(SkillType.CHOOSE_GET_ITEM)]
    [StaticSerializable]
    public class ChooseGetItemBuildingActiveSkill : BuildingActiveSkill, IStaticSerializable
    {
        public ChooseGetItemBuildingActiveSkill()
        {
        }

        private static DicKey __m_skillParam = new DicKey("skillParam");
        private static DicKey __m_DescDef = new DicKey("skillId");
        private static DicKey __m_coolTime = new DicKey("coolTime");
        private static DicKey __m_price = new DicKey("price");
        private static DicKey __m_coefficient = new DicKey("coefficient");
        private static DicKey __m_description = new DicKey("description");
        private static DicKey __m_enabledSceneType = new DicKey("enabledSceneType");

        /// <summary>
        /// Uses the same key layout as the other building skills, with a required skillParam read
        /// first. Keys read with TryPush keep their current values when missing.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            var tmp = dic.Push(__m_skillParam); m_skillParam = (BuildingsSkillParam)ObjSerializer.DeserializeImpl(ctx, typeof(BuildingsSkillParam), tmp); dic.Pop();
            tmp = dic.Push(__m_DescDef); m_DescDef = tmp != null && !tmp.isNull ? new Def<ActiveSkillDef>.Ref(new XorInt(System.Convert.ToInt32(tmp.intValue), ctx)) : null; dic.Pop();
            tmp = dic.Push(__m_coolTime); m_coolTime = (ScalableTimeSpan)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(ScalableTimeSpan), tmp); dic.Pop();
            if (dic.TryPush(__m_price)) { var tmp1 = dic; m_price = (PriceModel)ObjSerializer.DeserializeImpl(ctx, typeof(PriceModel), tmp1); dic.Pop(); }
            if (dic.TryPush(__m_coefficient)) { var tmp2 = dic; m_coefficient = new XorFloat(tmp2.floatValue, ctx); dic.Pop(); }
            if (dic.TryPush(__m_description)) { var tmp3 = dic; m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), tmp3); dic.Pop(); }
            if (dic.TryPush(__m_enabledSceneType)) { var tmp4 = dic; m_enabledSceneType = (President.Models.Defs.SkillInvokeSceneType)(int)ObjSerializer.DeserializeEnum(ctx, typeof(President.Models.Defs.SkillInvokeSceneType), tmp4); dic.Pop(); }
        }

        [SerializableField("skillParam", "アクティブスキルパラメーター")]
        protected BuildingsSkillParam m_skillParam;
        /// <summary>
        /// Hides the base member of the same name with new, so code holding this object through the
        /// base type gets the base member instead.
        /// </summary>
        public new BuildingsSkillParam skillParam
        {
            get { return m_skillParam; }
        }

        public class BuildingsSkillParam
        {
            private const Int32 CHOOSE_COUNT = 3;
            [SerializableField("panelTitle", "Panelタイトル")]
            protected String m_panelTitle;
            [SerializableField("items")]
            protected System.Collections.Generic.List<ItemLevelCount> m_items;

            public String panelTitle
            {
                get { return m_panelTitle; }
            }

            public List<ItemLevelCount> items
            {
                get { return m_items; }
            }

            /// <summary>
            /// Example: with five items, of which two have a positive count at the building's
            /// level, the error is logged and the loop stops after two picks, returning two items.
            /// Each pick is removed from the working list, so no item appears twice.
            /// </summary>
            public List<ItemLevelCount> GetItemList(BuildingModel model)
            {
                var list = items.Where(x => x.GetCurrentCount(model) > 0).ToList();
                if (list.Count < CHOOSE_COUNT)
                {
                    logger.Error("抽選対象個数が足りない");
                }
                var retList = new List<ItemLevelCount>();
                // Seeding from activeSkillInvokeAt makes the draw repeatable. While that time and
                // the item list stay the same, calling this again returns the same items in the
                // same order.
                var random = new System.Random((Int32)model.activeSkillInvokeAt.ToBinary());
                for(int i = 0; i < CHOOSE_COUNT && list.Count > 0; i++)
                {
                    var item = list.Choose(random);
                    retList.Add(item);
                    list.Remove(item);
                }
                return retList;
            }

            public class ItemLevelCount
            {
                [SerializableField("itemId")]
                protected Def<ItemDef>.Ref m_itemId;
                [SerializableField("title")]
                protected TranslateModel m_title;
                [SerializableField("id")]
                protected XorInt m_id;
                [SerializableField("targets")]
                protected System.Collections.Generic.List<LevelCount> m_targets;

                public ItemDef item
                {
                    get { return m_itemId.Value; }
                }

                public String titleFormat
                {
                    get { return (String)m_title; }
                }

                public Int32 id
                {
                    get { return (Int32)m_id; }
                }

                public List<LevelCount> targets
                {
                    get { return m_targets; }
                }
                
                /// <summary>
                /// The title format receives the item name as {0} and the level-based count as {1}.
                /// </summary>
                public String GetCurrentTitle(BuildingModel model)
                {
                    return String.Format(titleFormat, item.name, GetCurrentCount(model));
                }

                /// <summary>
                /// Takes the largest count among targets whose level is at or below the building's
                /// level. Example: with targets (1,5), (3,8) and (5,12), building level 4 gives 8.
                /// At level 0 none qualify and the result is 0, which drops the item from
                /// GetItemList.
                /// </summary>
                public Int32 GetCurrentCount(BuildingModel model)
                {
                    var count = targets.Where(x => x.level <= model.level);
                    return count.Any() ? count.Max(x => x.count) : 0;
                }
            }

            public class LevelCount
            {
                [SerializableField("level")]
                protected XorInt m_level;
                [SerializableField("count")]
                protected XorInt m_count;
                public Int32 level
                {
                    get { return (Int32)m_level; }
                }
                public Int32 count
                {
                    get { return (Int32)m_count; }
                }
            }
        }

        /// <summary>
        /// The current state must be a MainStates.Base: the as-cast otherwise yields null and the
        /// Enter call fails. Neither a price check nor PrepareActiveSkill runs here.
        /// </summary>
        public override void Invoke(UserModel user, BuildingModel building)
        {
            var state = President.App.Main.Instance.GetCurrentState() as President.App.MainStates.Base;
            state.Enter<ActiveSkillChooseState>(x => x.Set(building));
        }
    }
}
