/*
 * Tutorial provider contract: a list of TutorialInstruction steps, flags for locking game UI
 * buttons and the action sender, the features to lock, a clean-up flag and a LangPack.
 */
using System.Collections.Generic;
using President.Models;
using President.Tutorial.Defs;

namespace President.Tutorial
{
    public interface IInstructionsProvider
    {
        List<TutorialInstruction> instructions { get; }

        bool lockGameUIButtons { get; }

        IEnumerable<FeatureType> lockFeatures { get; }

        bool lockActionSender { get; }

        bool cleanUpAfterInstructions { get; }
        LangPack langPack { get; }
    }
}
