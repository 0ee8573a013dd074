/*
 * Tutorial step that asks the server to create a hunt with argument 1 and, when the request
 * returns, stores the hunting model in the current session.
 */
using President.Models;
using President.Models.Apis;

namespace President.Tutorial.Defs
{
  /// <summary>
  /// ネコ発生
  /// </summary>
  [Describe("ハント/ネコを発生させる")]
  [SubClass(TutorialInstructionType.CREATE_HUNT_CAT)]
  public class CreateHuntCatInstruction : TutorialInstruction
  {
    public override void Execute(TutorialController controller)
    {
      CreateHunt api = new CreateHunt(1);
      api.Request((Error e, HuntingModel model) =>
      {
        Session.current.SetHunt(model);
      });
    }
  }
}
