/*
 * Forwards taps reported by a ModelRotater on the same object to the binding context as m_command,
 * with the current value at m_targetPath as the argument.
 */
using System.Collections.Generic;
using UnityEngine;
using President.ViewModels;

namespace President.Binders
{
	public class ModelTapCommander : Binder
	{
		#region Constructors

		#endregion
		
		#region Fields

		[SerializeField] private string m_targetPath;
		[SerializeField] protected string m_command;
		
		#endregion

		#region Methods

		protected override void AwakeImpl()
		{
			m_periodic = false;
			var component = GetComponent<ModelRotater>();
			if (component != null)
			{
				// Without a ModelRotater no handler is attached, and the command is never sent.
				component.OnTapped += InvokeWithBindingData;
			}
		}

		private void InvokeWithBindingData()
		{
			// The value is read at tap time, not cached when bound.
			m_context.Invoke(m_command, GetValue(m_targetPath));
		}

		public override IEnumerable<string> GetTargets()
		{
			yield return m_targetPath;
		}
		
		#endregion
	}
}
