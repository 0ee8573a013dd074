/*
 * Formats two bound numbers, read from the paths that GetTargets reports, as "current/max" text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace President.Binders
{
	public class ProgressTextBinder : TextBinder {
		[SerializeField]protected string m_currentPath;
		[SerializeField]protected string m_maxPath;
		
		public override IEnumerable<string> GetTargets() {
			yield return m_currentPath;
			yield return m_maxPath;
		}
		
		protected override string GetText() {
			var currentPath = (float)GetValue<float>(m_currentPath);
			var maxPath = (float)GetValue<float>(m_maxPath);
			
			// Casting to int truncates toward zero, so 2.7 and 10.0 show as "2/10".
			return string.Format("{0}/{1}", (int)currentPath, (int)maxPath);
		}
	}
}
