/*
 * Area ability that destroys buildings inside the ability's area. The constructor works out the
 * affected buildings once, from the current session user's buildings, and stores them in a
 * serialized list. Prepare locks each listed building that still exists in the executing user's
 * buildings, and execute passes the whole list to the shared bomb-breaking routine.
 */
namespace President.Models
{
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>
	/// エリア能力: 隕石
	/// </summary>
  [MultiPlayAction(false)]
  [DontBuffer]
  [PresidentAction(ActionType.Ability_meteorite)]
  public class MeteoriteAction : SingleTargetAction<AreaAbilityModel>
  {
    [OptionalAttribute]
    [SerializableField("deleteBuildingList")]
    public List<SetBuildingAbility> deleteBuildingList = new List<SetBuildingAbility>();

    #region constructor //////////////////////////////////

    public MeteoriteAction()
    {
    }

    public MeteoriteAction(AreaAbilityModel ability)
      : base(ability)
    {
      // The buildings come from the session's user, not from a user passed in by the caller.
      var context = this.currentSession.user;
      this.deleteBuildingList = EventPanelBombActionExtensions.GetBrokenBuildings(context.buildings, this.currentSession, ability.area).ToList();
    }

    #endregion //////////////////////////////////

    #region implement override methods ////////////////

    public override bool PrepareImpl(UserModel context)
    {
      foreach (var d in this.deleteBuildingList)
      {
        var building = d.buildingHash.GetValue(context.buildings);

        // Entries whose building no longer exists are skipped, and prepare does not fail because
        // of them.
        if (building != null)
        {
          this.Lock(building);
        }
      }

      return base.PrepareImpl(context);
    }

    public override bool ExecuteImpl(UserModel context)
    {
      EventPanelBombActionExtensions.BrokenBuildings(this.deleteBuildingList, context, this.currentSession);
      return true;
    }

    #endregion
  }

  internal static class MeteoriteActionExtensions
  {
    public static MeteoriteAction AreaMeteorite(this UserModel user, AreaAbilityModel ability)
    {
      return UserActionExecutions.Execute(user, new MeteoriteAction(ability));
    }
  }
}
