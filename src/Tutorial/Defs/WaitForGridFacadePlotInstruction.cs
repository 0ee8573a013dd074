/*
 * Waitable step that yields once per frame until the grid facade's current state is a
 * BuildingPlotter, and returns at once if it already is.
 */
using System.Collections;

using President.Grid;

namespace President.Tutorial.Defs
{
  /// <summary>
  /// GridFacadeがPlotに遷移するのを待つ
  /// </summary>
  [Describe("システム/GridFacadeがPlotに遷移するのを待つ")]
  [SubClass(TutorialInstructionType.WAIT_FOR_GRID_FACADE_PLOT)]
  public class WaitForGridFacadePlotInstruction : WaitableInstruction
  {
    public override IEnumerator Wait()
    {
      while (!(facade.GetCurrentState() is BuildingPlotter))
      {
        yield return 0;
      }
    }
  }
}
