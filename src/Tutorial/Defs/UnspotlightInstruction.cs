/*
 * Removes the spotlight in one of two ways: KeepGrayOutUnSpot when keepGrayOut is set, otherwise
 * ClearAnimation. The flag is optional and defaults to false.
 */
using UnityEngine;

namespace President.Tutorial.Defs
{
    [SubClass(TutorialInstructionType.UNSPOTLIGHT)]
    [Describe("スポットライト/消す")]
    public class UnspotlightInstruction : TutorialInstruction
    {
        [SerializableField("keepGrayOut"),Optional]
        private bool m_keepGrayOut;

        public override void Execute(TutorialController controller)
        {
            if(m_keepGrayOut){
                controller.spotlight.KeepGrayOutUnSpot();
            }else{
                controller.spotlight.ClearAnimation();
            }
        }
    }
}
