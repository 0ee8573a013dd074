/*
 * Assigns the Material found at m_targetPath to this object's renderer as its sharedMaterial on
 * every refresh.
 */
using UnityEngine;
using System.Collections;
using President.ViewModels;
using System.Collections.Generic;
using President.UI;

namespace President.Binders
{
	public class MaterialBinder : Binder
	{
		#region Constructors
		#endregion

		#region Fields
		[SerializeField]
		private string m_targetPath;
		#endregion
		public override IEnumerable<string> GetTargets()
		{
			yield return m_targetPath;
		}

		public override void Refresh()
		{
			Material mat = GetValue<Material>(m_targetPath);
			renderer.sharedMaterial = mat;
		}
	}
}
