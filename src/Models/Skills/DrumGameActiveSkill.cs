/*
 * Building active skill that, instead of applying an effect directly, hands its building to a
 * mini-game state. The nested parameter class holds optional settings: a game type, a time limit
 * (10 seconds by default), a max (100), a reward (10 battle points) and a mob identifier. The
 * skill can be used only while the session is the player's own city in single play. It always
 * reports an effect and has no target type. Invoke makes no price check here and moves straight
 * into ActiveSkillGameState.
 */
using System;
using President.Models.Defs;

namespace President.Models.Skills
{
    [SubClass(SkillType.GAME_GET_REWARD)]
    public class DrumGameActiveSkill : BuildingActiveSkill
    {
        public class BuildingsSkillParam
        {
            [SerializableField("gameType"), Optional]
            protected App.MainStates.ActiveSkillGameState.GameType m_gameType;

            [SerializableField("time", "制限時間"), Optional]
            protected TimeSpan m_time = TimeSpan.FromSeconds(10);

            /// <summary>
            /// Kept as an XorInt; the max getter casts it back to a plain int.
            /// </summary>
            [SerializableField("max"), Optional]
            protected XorInt m_max = (XorInt)100;

            [SerializableField("reward"), Optional]
            protected Reward m_reward = new BattlePointReward { value = new XorInt(10) };

            [SerializableField("mob"), Optional]
            protected string m_mob = "Event_Mob_Mg_A_004";
            public TimeSpan time { get { return m_time; } }
            public int max { get { return (int)m_max; } }
            public Reward reward { get { return m_reward; } }
            public string mob { get { return m_mob; } }
            public App.MainStates.ActiveSkillGameState.GameType gameType { get { return m_gameType; } }
        }


        [SerializableField("skillParam", "アクティブスキルパラメーター")]
        protected BuildingsSkillParam m_skillParam = new BuildingsSkillParam();
        public BuildingsSkillParam skillParam { get { return m_skillParam; } }


        /// <summary>
        /// スキルが表現するスキル効果テキストを得る
        /// </summary>
        protected override string GetDescription()
        {
            // No arguments are passed, so the text is only formatted as is; a placeholder such as
            // {0} in it would throw FormatException.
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

        public override bool IsActive()
        {
            return Session.current.isMyCityAndSinglePlay;
        }

        public override bool IsInvocable(UserModel invoker, BuildingModel building)
        {
            // The invoker and the building are ignored, so invocability is exactly the same as
            // IsActive.
            return IsActive();
        }


        public override bool HasEffect(UserModel user, BuildingModel building)
        {
            return true;
        }


        public override void Invoke(UserModel user, BuildingModel building)
        {
            // The lambda runs on the state being entered and gives it the building through Set.
            App.Main.Instance.GetCurrentState().Enter<App.MainStates.ActiveSkillGameState>(x => x.Set(building));
        }
    }

}
