/*
 * Two tutorial steps around the grid facade: one asks it to start its normal state, and the other
 * yields once per frame until the facade's current state is a GridViewer.
 */
using System.Collections;

using President.Grid;

namespace President.Tutorial.Defs
{
  [Describe("システム/GridFacadeをNormalに遷移させる")]
  [SubClass(TutorialInstructionType.GRID_FACADE_NORMAL)]
  public class GridFacadeNormalInstruction : TutorialInstruction
  {
    public override void Execute(TutorialController controller)
    {
      facade.StartNormal();
    }
  }

  [Describe("システム/GridFacadeがNormalに遷移するのを待つ")]
  [SubClass(TutorialInstructionType.WAIT_FOR_GRID_FACADE_NORMAL)]
  public class WaitForGridFacadeNormalInstruction : WaitableInstruction
  {
    public override IEnumerator Wait()
    {
      // Returns at once if the facade is already in that state.
      while (!(facade.GetCurrentState() is GridViewer))
      {
        yield return 0;
      }
    }
  }
}
