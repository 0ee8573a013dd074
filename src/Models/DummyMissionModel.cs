/*
 * Provides a MissionModel that returns a MissionDef, key and compatible version supplied at
 * construction instead of deriving them. It can also report the user attached to the def's first
 * travel completion condition, if there is one.
 */
using System;
using System.Linq;
using President.Models.Defs;
using UnityEngine;
using MiniJSON;

namespace President.Models
{
    /// <summary>
    /// ダミー用のミッションモデル
    /// </summary>
    public class DummyMissionModel : MissionModel
    {
        public DummyMissionModel(MissionDef def, string key, int compatibileVersion)
        {
            m_defData = def;
            m_key = key;
            m_missionCompatibleVersion = compatibileVersion;
        }

        public DummyMissionModel(MissionDef def, int compatibileVersion)
        {
            m_defData = def;
            // This overload leaves the key empty instead of null.
            m_key = String.Empty;
            m_missionCompatibleVersion = compatibileVersion;
        }
        
        private MissionDef m_defData = null;
        public override MissionDef def
        {
            get { return m_defData; }
        }

        private string m_key;
        public string key
        {
            get { return m_key; }
        }

        int m_missionCompatibleVersion;
        public int missionCompatibleVersion { get { return m_missionCompatibleVersion; }}
        
        public IUserRelationshipModel GetVisitUser()
        {
            // Takes the first completion condition that is a TravelCondition; without one, the
            // method returns null.
            var travelCondition = def.completeConditions.Where(c => c is TravelCondition).FirstOrDefault() as TravelCondition;
            if (travelCondition != null)
            {
                return travelCondition.user;
            }
            return null;
        }
    }
}
