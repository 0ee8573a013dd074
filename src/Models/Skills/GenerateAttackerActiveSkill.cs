/*
 * Paid multiplayer skill that starts generating attackers from a building. The parameter class
 * names the attacker def and sets a spawn interval (5 seconds by default), a count (5) and a level
 * (1). HasEffect checks whether any opponent has buildings that this building's product attacker
 * can attack. Invoke re-runs that check before charging. If the check fails, it shows an alert and
 * calls PrepareActiveSkill instead. The skill is active and invocable only in multiplayer
 * sessions.
 */
using System;
using System.Linq;
using President.Models.Defs;

namespace President.Models.Skills
{
    [SubClass(SkillType.GENERATE_ATTACKER)]
    public class GenerateAttackerActiveSkill : BuildingActiveSkill
    {
        public class BuildingsSkillParam
        {
            [SerializableField("attackerId", "生成するattackerId")]
            protected Def<AttackerDef>.Ref m_attackerId;

            [SerializableField("time", "生成間隔"), Optional]
            protected TimeSpan m_time = TimeSpan.FromSeconds(5);

            [SerializableField("count", "生成するアタッカー数"), Optional]
            protected int m_count = 5;

            [SerializableField("level"), Optional]
            protected int m_level = 1;


            public TimeSpan time { get { return m_time; } }
            public int count { get { return m_count; } }
            /// <summary>
            /// Resolves the reference to its AttackerDef on each read.
            /// </summary>
            public AttackerDef attacker { get { return m_attackerId.Value; } }
            public int level { get { return m_level; } }
        }


        [SerializableField("skillParam", "アクティブスキルパラメーター")]
        protected BuildingsSkillParam m_skillParam;
        public BuildingsSkillParam skillParam { get { return m_skillParam; } }


        /// <summary>
        /// スキルが表現するスキル効果テキストを得る
        /// </summary>
        protected override string GetDescription()
        {
            return string.Format(descDef.description);
        }

        /// <summary>
        /// スキル発動の対象を取得する
        /// </summary>
        public override SkillTargetType skillTargetType
        {
            get
            {
                return SkillTargetType.NONE;
            }
        }

        public override bool HasEffect(UserModel user, BuildingModel building)
        {
            var buildings = Session.current.buildings;
            // The attacker tested is the building's first product attacker, not
            // skillParam.attacker.
            var attacker = building.GetProductAttacker().first;

            // In team play only the first user of the first opposing team is checked. With no
            // opposing team the method falls through to false.
            if (Session.current.isTeamMulti)
            {
                var team = Session.current.GetOppositeTeams(user).FirstOrDefault();
                if (team != null)
                {
                    var targetUser = team.users.FirstOrDefault();
                    return buildings.attackables[targetUser].HasAttackableBuildings(new AttackerDef[] { attacker });
                }
            }
            else
            {
                // Otherwise it returns true as soon as any user other than the invoker has an
                // attackable building.
                foreach (var _user in Session.current.allUsers.Where(x => !x.IsSameUser(user)))
                {
                    if (buildings.attackables[_user].HasAttackableBuildings(new AttackerDef[] { attacker }))
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        public override void Invoke(UserModel user, BuildingModel building)
        {
            if (HasEffect(user, building))
            {
                PriceCheck(user, building, () =>
                {
                    user.StartGenerateAttacker(building);
                });
            }
            else
            {
                // The first not-invokable message of the staff def is shown. The dialog callback
                // does nothing.
                var message = descDef.staff.notInvokableMessages[0];
                GameUI.Instance.ShowAlertDialog(message, () =>
                {
                });

                // The same PrepareActiveSkill call as in the other skills' paths, reached here
                // when no charge is made.
                building.PrepareActiveSkill();
            }
        }

        public override bool IsInvocable(UserModel invoker, BuildingModel building)
        {
            return Session.current.isMulti;
        }

        public override bool IsActive()
        {
            return Session.current.isMulti;
        }
    }

}
