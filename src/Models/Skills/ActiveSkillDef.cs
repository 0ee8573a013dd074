/*
 * Defines three building active skills as serializable subclasses chosen by skill type, each
 * holding a parameter block read from data. Each Invoke passes an action from the Staff extension
 * methods to PriceCheck, with building.PrepareActiveSkill as the second callback. Those actions do
 * the SP and skill point bookkeeping and send the channel request. Fever mining targets the first
 * owned building of a configured def and is offered only outside multiplayer sessions. Smog is
 * offered only inside them, and the product boost sets no session rule here.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Assets.President.Models.Actions.Staff;

using President.App;
using President.Models.Defs;
using President.Models.Skills;

namespace President.Models.Skills
{
    [SubClass(SkillType.FEVER_MINING)]
    [StaticSerializable]
    public class FeverMiningActiveSkill : BuildingActiveSkill
    {
        [SerializableField("skillParam", "アクティブスキルパラメーター")]
        protected BuildingsSkillParam m_skillParam;

        public BuildingsSkillParam skillParam
        {
            get { return m_skillParam; }
        }

        protected override string GetDescription()
        {
            // Formatting with no arguments still parses the text, so doubled braces in the
            // description come out as single ones.
            return string.Format(descDef.description);
        }

        public override bool HasEffect(UserModel user, BuildingModel building)
        {
            // Only the first building of the configured def is checked, so if that one is
            // unavailable the skill reports no effect, even when another building of that def
            // exists.
            var mine = user.buildings.Gets(skillParam.buildingDef).FirstOrDefault();
            return mine != null && mine.available && base.HasEffect(user, building);
        }

        public override void Invoke(UserModel user, BuildingModel building)
        {
            BuildingModel target = null;
            target = user.buildings.Gets(skillParam.buildingDef).FirstOrDefault();
            // The HasEffect lookup is repeated at invoke time. On failure the first not-invokable
            // message is shown and PrepareActiveSkill is called, the same as PriceCheck's second
            // callback.
            if (target != null && target.available)
            {
                PriceCheck(user, building, () =>
                {
                    user.FeverMining(building, target);
                }, building.PrepareActiveSkill);
            }
            else
            {
                GameUI.Instance.ShowAlertDialog(descDef.staff.notInvokableMessages[0], () => { });
                building.PrepareActiveSkill();
            }
        }

        public override bool IsInvocable(UserModel invoker, BuildingModel building)
        {
            // Both checks follow the session mode, so this skill is offered only in single-player
            // sessions; CreateSmogActiveSkill follows the opposite rule.
            return !Session.current.isMulti;
        }

        public override bool IsActive()
        {
            return !Session.current.isMulti;
        }

        public class BuildingsSkillParam
        {
            [SerializableField("time", "効果時間")]
            protected TimeSpan m_time;

            [SerializableField("buildingId")]
            protected Def<BuildingDef>.Ref m_buildingId;

            public TimeSpan time
            {
                get { return m_time; }
            }

            public BuildingDef buildingDef
            {
                get { return m_buildingId.Value; }
            }
        }
    }

    [SubClass(SkillType.INCREASE_PRODUCT_GENERATE_ITEM)]
    [StaticSerializable]
    public class BoostGenerateProductActiveSkill : BuildingAbilityBuildingActiveSkill
    {
        [SerializableField("skillParam", "アクティブスキルパラメーター")]
        protected BuildingsSkillParam m_skillParam;

        public BuildingsSkillParam skillParam
        {
            get { return m_skillParam; }
        }

        public override List<string> GetEffects()
        {
            return skillParam.effects;
        }

        protected override string GetDescription()
        {
            // The boost amount fills placeholder {0}; for example, "Output +{0}%" with value 20
            // gives "Output +20%".
            return string.Format(descDef.description, skillParam.value);
        }

        public override void Invoke(UserModel user, BuildingModel building)
        {
            // No target lookup happens here, because the boost always applies to the casting
            // building itself.
            PriceCheck(user, building, () =>
            {
                user.BoostGenerateProductSkillAction(building);
            }, building.PrepareActiveSkill);
        }

        public class BuildingsSkillParam
        {
            [SerializableField("time", "効果時間")]
            protected ScalableTimeSpan m_time;

            [SerializableField("value")]
            protected int m_value;

            [SerializableField("effects", "アセットバンドルファイル名")]
            protected List<TranslateModel> m_effects;

            public ScalableTimeSpan time
            {
                get { return m_time; }
            }

            public int value
            {
                get { return m_value; }
            }

            public List<string> effects
            {
                // A new list of each entry's Value is built on every read, so changing the
                // returned list leaves m_effects untouched.
                get { return m_effects.Select(x => x.Value).ToList(); }
            }
        }
    }

    [StaticSerializable]
    [SubClass(SkillType.CREATE_SMOG)]
    public class CreateSmogActiveSkill : BuildingAbilityBuildingActiveSkill
    {
        [SerializableField("skillParam", "アクティブスキルパラメーター")]
        protected BuildingsSkillParam m_skillParam;

        public BuildingsSkillParam skillParam
        {
            get { return m_skillParam; }
        }

        public override List<string> GetEffects()
        {
            return skillParam.effects;
        }

        protected override string GetDescription()
        {
            return string.Format(descDef.description);
        }

        public override void Invoke(UserModel user, BuildingModel building)
        {
            PriceCheck(user, building, () =>
            {
                // The smog action sends the building's player id, id and def with the duration; no
                // local target check comes before it.
                user.CreateSmogSkillAction(building);
            }, building.PrepareActiveSkill);
        }

        public override bool IsInvocable(UserModel invoker, BuildingModel building)
        {
            return Session.current.isMulti;
        }

        public override bool IsActive()
        {
            return Session.current.isMulti;
        }

        public class BuildingsSkillParam
        {
            [SerializableField("time", "効果時間")]
            protected ScalableTimeSpan m_time;

            [SerializableField("effects", "アセットバンドルファイル名")]
            protected List<TranslateModel> m_effects;

            public ScalableTimeSpan time
            {
                get { return m_time; }
            }

            public List<string> effects
            {
                get { return m_effects.Select(x => x.Value).ToList(); }
            }
        }
    }
}
