using System.Collections.Generic;
using UnityEngine;

namespace President.Binders
{
	/// <summary>
	/// Shows its object while the boolean at m_targetPath is true (false with m_reverse).
	/// </summary>
	public class ActiveBinder : Binder
	{
		[SerializeField]
		protected string m_targetPath;

		[SerializeField]
		protected bool m_reverse;

		public override IEnumerable<string> GetTargets()
		{
			yield return m_targetPath;
		}

		public override void Refresh()
		{
			gameObject.SetActive(GetValue<bool>(m_targetPath) ^ m_reverse);
		}
	}
}
