namespace President.Tutorial
{
	using UnityEngine;
	using President.Tutorial.Defs;

	/// <summary>
	/// An arrow made from an ArrowInstruction. It waits unshown until a TutorialArrowReceipter
	/// takes it, then follows where the instruction points on that receipter, shown while the
	/// receipter allows it. It is not parented to the receipter, so it outlives it; the controller
	/// destroys it.
	/// </summary>
	public class TutorialArrow : MonoBehaviour
	{
		private ArrowInstruction m_inst;

		private TutorialArrowReceipter m_receipter;

		public ArrowInstruction inst
		{
			get { return m_inst; }
		}

		public bool receipted
		{
			get { return m_receipter != null; }
		}

		public void Setup(ArrowInstruction inst)
		{
			m_inst = inst;
			gameObject.SetActive(false);
		}

		public void Receipt(TutorialArrowReceipter receipter)
		{
			m_receipter = receipter;
			Refresh();
		}

		/// <summary>
		/// Releases the arrow from its receipter; the controller then matches it again.
		/// </summary>
		public void Unreceipt()
		{
			m_receipter = null;
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Called by the receipter each frame while it holds the arrow.
		/// </summary>
		public void Refresh()
		{
			var show = m_receipter.ShouldShow();
			gameObject.SetActive(show);
			if(show)
			{
				transform.position = m_inst.GetPosition(m_receipter);
			}
		}
	}
}
