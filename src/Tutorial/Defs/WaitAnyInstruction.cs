/*
 * Waits until any one of several wait instructions finishes, by running their Wait coroutines side
 * by side.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using President.Models.Defs;

namespace President.Tutorial.Defs
{
    [Describe("待機/複数の中のいずれか")]
    [SubClass(TutorialInstructionType.WAIT_ANY_INSTRUCTIONS)]
    public class WaitAnyInstruction : WaitableInstruction
    {
        [SerializableField("instructions")]
        private List<TutorialInstruction> m_instructions;

        public override IEnumerator Wait()
        {
            // Each Wait() is created once up front. Every frame, each enumerator advances one step
            // in list order, and the first to finish ends the whole wait without advancing the
            // rest. Yielded values are ignored, and with an empty list the loop yields every frame
            // without ending.
            var es = m_instructions.Cast<TutorialInstruction>().Select(x => x.Wait()).ToArray();
            while(true){
                foreach(var e in es){
                    if(!e.MoveNext()){
                        yield break;
                    }
                }
                yield return 0;
            }
        }

    }
}
