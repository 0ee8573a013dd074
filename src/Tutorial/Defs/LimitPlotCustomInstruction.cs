/*
 * Installs this instruction as the grid's placement limiter and locks the LIMIT_PLOT_CUSTOM
 * feature. The grid reads the matcher list, the OR flag and the resolved message through the
 * public properties.
 */
using UnityEngine;
using President.Models;
using President.Grid;

namespace President.Tutorial.Defs
{
	[Describe("システム/特定の条件を満たす場合にのみ配置可能にする")]
	[SubClass(TutorialInstructionType.LIMIT_PLOT_CUSTOM)]
	public class LimitPlotCustomInstruction : TutorialInstruction
	{
		[SerializableField("buildings")]
		private System.Collections.Generic.List<BuildingMatcher> m_buildings;

		[SerializableField("isOrCondition", "OR条件")]
		private bool m_isOrCondition;

		[SerializableField("msg", "メッセージキー")]
		private LangEntry.Ref m_message;

		public System.Collections.Generic.List<BuildingMatcher> buildings
		{
			// Read by the limiter consumer together with isOrCondition to decide which placements
			// are allowed.
			get { return m_buildings; }
		}

		public bool isOrCondition
		{
			get { return m_isOrCondition; }
		}

		/// <summary>
		/// Null until Execute resolves the message key.
		/// </summary>
		public string message
		{
			get;
			private set;
		}

		public LimitPlotCustomInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
			// The message is resolved before the instruction registers itself as limiter, so the
			// grid never sees it without text.
			message = controller.ResolveMessage(m_message);
			controller.LockFeature(FeatureType.LIMIT_PLOT_CUSTOM);
			SingletonBehaviour<GridFacade>.Instance.features.limiter = this;
		}
	}
}
