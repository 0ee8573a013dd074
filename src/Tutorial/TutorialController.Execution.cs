using System;
using System.Collections;
using President.Grid;
using President.Tutorial.Defs;

namespace President.Tutorial
{
    public partial class TutorialController
    {
        /// <summary>
        /// Runs one command: takes the provider's language pack, applies its locks, calls onStart,
        /// then for each instruction calls Execute and runs its Wait to the end before the next
        /// one. An instruction that calls suspend ends the run after its step. ClearTutorial stops
        /// the run (processing is false afterwards) and onComplete is then not called. At the end
        /// the locks are released when the provider asks for cleanup or the run was suspended, and
        /// onComplete gets whether it was suspended.
        /// </summary>
        private IEnumerator _ExecuteTutorial(IInstructionsProvider def, Action onStart, Action<bool> onComplete)
        {
            processing = true;
            m_currentLangPack = def.langPack;

            Prepare(def);
            foreach (var feature in def.lockFeatures)
            {
                LockerControllerExtensions.Lock(m_lockerControllers, GridFacade.Instance.features[feature]);
            }
            GameUI.Instance.ConstructButton.Refresh();
            if (def.lockActionSender)
            {
                ActionSenderLocker(true);
            }

            if (onStart != null)
            {
                onStart();
            }

            bool suspended = false;
            foreach (TutorialInstruction inst in def.instructions)
            {
                inst.suspend = () => suspended = true;
                inst.Execute(this);

                if (!processing)
                {
                    yield break;
                }
                if (!suspended)
                {
                    // The wait is driven here, so a step that does not wait takes no frame and
                    // the next one runs in the same frame.
                    IEnumerator wait = inst.Wait();
                    while (wait.MoveNext())
                    {
                        yield return wait.Current;
                        if (!processing)
                        {
                            yield break;
                        }
                    }
                }
                inst.suspend = null;

                if (suspended)
                {
                    break;
                }
            }

            if (suspended || def.cleanUpAfterInstructions)
            {
                Cleanup();
            }
            processing = false;

            if (onComplete != null)
            {
                onComplete(suspended);
            }
        }
    }
}
