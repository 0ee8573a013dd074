using President.Models;

namespace President.Tutorial.Defs
{
  /// <summary>
  /// mission start
  /// </summary>
  [Describe("システム/Mission/MISSION_START")]
  [SubClass(TutorialInstructionType.MISSION_START)]
  public class MissionStartInstruction : TutorialInstruction
  {
    [SerializableField("missionId")]
    Def<Models.Defs.MissionDef>.Ref m_def;

    /// <summary>
    /// Starts the current user's mission for this def; MissionFinishInstruction finishes it through
    /// the same lookup.
    /// </summary>
    public override void Execute(TutorialController controller)
    {
      facade.currentUser.StartMission(facade.currentUser.missions.GetUserMission(m_def.Value));
    }
  }

  /// <summary>
  /// mission finish
  /// </summary>
  [Describe("システム/Mission/MISSION_FINISH")]
  [SubClass(TutorialInstructionType.MISSION_FINISH)]
  public class MissionFinishInstruction : TutorialInstruction
  {
    [SerializableField("missionId")]
    Def<Models.Defs.MissionDef>.Ref m_def;

    /// <summary>
    /// Finishes the user's mission for this def, looked up the same way as when it was started.
    /// </summary>
    public override void Execute(TutorialController controller)
    {
      facade.currentUser.FinishMission(facade.currentUser.missions.GetUserMission(m_def.Value));
    }
  }
}
