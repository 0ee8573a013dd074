namespace President.Tutorial
{
	using System.Collections.Generic;
	using UnityEngine;
	using President.Tutorial.Defs;

	/// <summary>
	/// Something an arrow can point at. While enabled it is registered with the TutorialController,
	/// which hands it every arrow whose instruction Match accepts. The arrows it holds follow it and
	/// are shown only while ShouldShow is true.
	/// </summary>
	public abstract class TutorialArrowReceipter : MonoBehaviour
	{
		private readonly List<TutorialArrow> m_arrows = new List<TutorialArrow>();

		public abstract bool Match(ArrowInstruction inst);

		public abstract bool ShouldShow();

		public void Receipt(TutorialArrow arrow)
		{
			m_arrows.Add(arrow);
			arrow.Receipt(this);
		}

		/// <summary>
		/// Registers with the controller of the scene, when there is one.
		/// </summary>
		protected virtual void OnEnable()
		{
			var controller = SingletonBehaviour<TutorialController>.Instance;
			if(controller != null)
			{
				controller.Register(this);
			}
		}

		/// <summary>
		/// Arrows it still holds are released, so the controller can give them to another
		/// receipter.
		/// </summary>
		protected virtual void OnDisable()
		{
			var controller = SingletonBehaviour<TutorialController>.Instance;
			if(controller == null)
			{
				return;
			}
			controller.Unregister(this);
			foreach(var arrow in m_arrows)
			{
				// An arrow cleared by the controller is already destroyed.
				if(arrow)
				{
					arrow.Unreceipt();
					controller.Unreceipt(arrow);
				}
			}
			m_arrows.Clear();
		}

		protected virtual void LateUpdate()
		{
			m_arrows.RemoveAll(x => !x);
			foreach(var arrow in m_arrows)
			{
				arrow.Refresh();
			}
		}
	}
}
