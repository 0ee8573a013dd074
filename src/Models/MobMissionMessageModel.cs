/*
 * Adapts a MissionModel to the mob message interface, so a mission can drive what a mob says. The
 * text and sound are derived from the mission's state at read time instead of stored data. The id
 * and type are fixed, and the conditions and rewards are always empty. Reading message or
 * soundName requires mission to be set.
 */
using President.Models.Defs;
using System.Collections.Generic;

namespace President.Models {
    public class MobMissionMessageModel : MobMessageModel {
        
        [SerializableField("mission")]
        private MissionModel m_mission;

        public MissionModel mission { get { return m_mission; } set { m_mission = value; } }

        public override int id { get { return 0; } }
        public override FeelingType type { get { return FeelingType.MISSION; } }

        public override string message {
            get {
                string ret = string.Empty;
                // Once the mission can be finished, the completion comment is used, with a fixed
                // fallback when the definition leaves it empty; before that, the regular comment
                // is shown.
                if(m_mission.isReadyForFinish){
                    ret = m_mission.def.completeMobComment;
                    if(string.IsNullOrEmpty(ret)){
                        ret = "ありがとう！";
                    }
                }else{
                    ret = m_mission.def.mobComment;
                }
                return ret;
            }
        }

        /// <summary>
        /// Each call returns a fresh empty list, so callers that modify it affect nothing.
        /// </summary>
        public override List<TargetUserCondtion> conditions { get { return new List<TargetUserCondtion>(); } }
        public override List<Reward> rewards { get { return new List<Reward>(); } }
        public override string soundName {
            get {
                // フラグ的な発生条件になってないので一旦これで
                return m_mission.started ? mission.def.completeSoundName
                    : mission.def.soundName;
            }
        }
    }
}
