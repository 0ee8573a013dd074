/*
 * Holds two types: the END_CAMERA step, which stops the camera zoom loop, and TutorialDef.
 * TutorialDef serves IInstructionsProvider values by reading the instruction list and lang pack
 * from a referenced Instructions asset and adding its own lock flags.
 */
namespace President.Tutorial.Defs
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using President.Grid;
	using President.Models;
	using President.ViewModels;
	using President.Binders;

	[Describe("")]
	[SubClass(TutorialInstructionType.END_CAMERA)]
	public class EndCameraInstructions : TutorialInstruction
	{
		public EndCameraInstructions()
		{}

		public override void Execute(TutorialController controller)
		{
			GridCamera.Instance.StopZoomLoop();
		}
	}

	public class TutorialDef : Def<TutorialDef>, IInstructionsProvider
	{
		[SerializableField("instructions")]
		private SerializableAsset<Instructions>.Ref m_instructions;

		[Optional]
		[SerializableField("lockGameUIButtons")]
		private bool m_lockGameUIButtons = true;

		[SerializableField("cleanUpAfterInstructions")]
		[Optional]
		private bool m_cleanUpAfterInstructions = true;

		public static readonly int InvalidTutorial = 10000;

		// IInstructionsProvider Interface; Properties

		public List<TutorialInstruction> instructions	{ get { return this.m_instructions.value.instructions; } }
		public bool lockGameUIButtons					{ get { return this.m_lockGameUIButtons; } }
		/// <summary>
		/// GetFeatures yields every FeatureType value, so this keeps only those whose
		/// ShouldLockAutomatically returns true.
		/// </summary>
		public IEnumerable<FeatureType> lockFeatures	{ get { return this.GetFeatures().Where(x => x.ShouldLockAutomatically()); } }
		public bool cleanUpAfterInstructions			{ get { return this.m_cleanUpAfterInstructions; } }

		/// <summary>
		/// Unlike Instructions, which returns false here, a TutorialDef always asks to lock the
		/// action sender.
		/// </summary>
		public bool lockActionSender { get { return true; } }
		public LangPack langPack { get { return this.m_instructions.value.langPack; } }

		public override void Validate()
		{
			base.Validate();

			// Also validates the referenced Instructions asset, after the base checks.
			this.m_instructions.value.Validate();
		}
	}
}
