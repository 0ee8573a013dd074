/*
 * Starts a trouble on the first grid building the matcher accepts, using a reserved happening
 * built from the def's id, then refreshes the user's building resources with EventType.NONE. First
 * throws InvalidOperationException when no building matches, so a matching building must be on the
 * grid.
 */
using UnityEngine;
using System.Linq;

using President.Grid;
using President.Models;
using President.Models.Defs;

namespace President.Tutorial.Defs
{
    [Describe("建物/パプニングを発生(サーバー発生になったので使うとだめかも)")]
    [SubClass(TutorialInstructionType.HAPPENING_ACTIVE)]
    [System.Obsolete()]
    public class TroubleInstructions : TutorialInstruction
    {
        [SerializableField("matcher")]
        private BuildingMatcher m_matcher;
        
        [SerializableField("happening")]
        private Def<HappeningParamDef>.Ref m_def;
        
        public override void Execute(TutorialController controller)
        {
            var building = GridFacade.Instance.buildings.First(x => m_matcher.Match(x.buildingModel));
            var user = Session.current.user;
			user.StartTrouble(building.buildingModel, new HappeningReservedModel (m_def.id));
            user.buildings.UpdateResources((BuildingModel.EventType.NONE));
        }
    }
}
