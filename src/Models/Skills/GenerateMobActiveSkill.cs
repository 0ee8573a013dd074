/*
 * Paid single-play skill that spawns mobs from a building. The parameters hold two mob settings,
 * singleParam and friendParam, each with a count, mob references and an interval. They also hold
 * the zones where the skill works, {1, 6} by default. Invoke compares these zones with
 * MobDef.GetCurrentZone(). If any of them matches, it runs PriceCheck and passes the whole
 * parameter object to user.GenerateMob. If none matches, it shows an alert and calls
 * PrepareActiveSkill. HasEffect, IsActive and IsInvocable all require the player's own city in
 * single play.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using President.Models.Defs;
using Assets.President.Models.Actions.Staff;

namespace President.Models.Skills
{
    [SubClass(SkillType.GENERATE_MOB)]
    public class GenerateMobActiveSkill : BuildingActiveSkill
    {

        public class BuildingsSkillParam
        {
            [SerializableField("singleParam")]
            protected SkillMobParam m_singleParam;

            [SerializableField("friendParam")]
            protected SkillMobParam m_friendParam;

            [SerializableField("zone"), Optional, System.Obsolete]
            protected int m_zone = 1;

            [SerializableField("zones"), Optional]
            protected List<int> m_zones = new List<int>{1, 6};

            public SkillMobParam singleParam { get { return m_singleParam; } }
            public SkillMobParam friendParam { get { return m_friendParam; } }

            [Obsolete]
            public int zone
            {
                get
                {
                    return m_zone;
                }
            }

            public List<int> zones
            {
                get
                {
                    return m_zones;
                }
            }
        }

        public class SkillMobParam
        {
            [SerializableField("count", "生成する数")]
            protected int m_count = 5;

            [SerializableField("mobIds", "生成するmobIds")]
            protected List<Def<MobDef>.Ref> m_mobIds = new List<Def<MobDef>.Ref>();

            /// <summary>
            /// Stored in milliseconds; the interval getter divides by 1000, so 300 becomes 0.3f
            /// seconds.
            /// </summary>
            [SerializableField("interval"), Optional]
            protected int m_interval = 300;
            /// <summary>生成数</summary>
            public int count { get { return m_count; } }
            /// <summary>生成するMOB</summary>
            public List<MobDef> mobs { get { return m_mobIds.Select(m => m.Value).ToList(); } }
            /// <summary>攻撃間隔</summary>
            public float interval { get { return (float)m_interval / 1000; } }
        }

        [SerializableField("skillParam", "アクティブスキルパラメーター")]
        protected BuildingsSkillParam m_skillParam;
        public BuildingsSkillParam skillParam { get { return m_skillParam; } }

        public override bool HasEffect(UserModel user, BuildingModel building)
        {
            return IsActive();
        }
        
        public override void Invoke(UserModel user, BuildingModel building)
        {
            var zones = MobDef.GetCurrentZone();

            // For example, with zones {1, 6} and a current zone set that contains 6, the skill
            // proceeds. An empty zones list makes All return true, so the skill is always refused.
            if (skillParam.zones.All(z => !zones.Contains(z)))
            {
                var message = descDef.staff.notInvokableMessages[0];
                GameUI.Instance.ShowAlertDialog(message, () =>
                {
                });

                building.PrepareActiveSkill();
            }
            else
            {
                PriceCheck(user, building, () =>
                {
                    // The whole skillParam is passed, so GenerateMob receives both mob settings
                    // together with the zones.
                    user.GenerateMob(building, this.skillParam);
                });
            }
        }
        public override bool IsInvocable(UserModel invoker, BuildingModel building)
        {
            return Session.current.isMyCityAndSinglePlay;
        }

        public override bool IsActive()
        {
            return Session.current.isMyCityAndSinglePlay;
        }

     }

}
