/*
 * Calls Unspotlight on the controller's spotlight and then the controller's GrayOutAnimation, so
 * no target stays highlighted while the gray-out plays.
 */
using UnityEngine;

using President.Grid;
using President.Models;

namespace President.Tutorial.Defs
{
    [Describe("スポットライト/グレーアウト")]
    [SubClass(TutorialInstructionType.SPOTLIGHT_ON_NOTHING)]
    public class SpotlightOnNothing : TutorialInstruction
    {
        public override void Execute(TutorialController controller)
        {
            controller.spotlight.Unspotlight();
            controller.GrayOutAnimation();
        }
    }
}
