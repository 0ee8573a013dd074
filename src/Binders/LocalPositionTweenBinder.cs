/*
 * Slides this object between m_closePosition and m_openPosition according to the bool at
 * m_targetPath, inverted when m_reverse is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using President.ViewModels;
using President.Tweening;

namespace President.Binders
{
	public class LocalPositionTweenBinder : Binder
	{
		[SerializeField]
		protected string			m_targetPath;
		/// <summary>
		/// The state the object is taken to be in. An active refresh with the same value does
		/// nothing, so the serialized value decides whether the first refresh moves the object.
		/// </summary>
		[SerializeField]
		protected bool				m_opened			= false;
		[SerializeField]
		protected float				m_duration;
		
		[SerializeField]
		protected Vector3			m_openPosition		= Vector3.zero;
		[SerializeField]
		protected Vector3			m_closePosition		= Vector3.zero;
		[SerializeField]
		protected bool				m_reverse			= false;

		protected override void AwakeImpl()
		{
		}

		public override IEnumerable<string> GetTargets()
		{
			yield return m_targetPath;
		}

		public void Set(string path)
		{
			m_targetPath = path;
		}

		public override void Refresh()
		{
			bool value = GetValue<bool>(m_targetPath);
			value ^= m_reverse;
			Vector3 start = this.transform.localPosition;
			Vector3 end = value ? m_openPosition : m_closePosition;

			// While inactive, the end position is applied at once and m_opened is updated to match.
			if (!gameObject.activeInHierarchy)
			{
				this.transform.localPosition = end;
				m_opened = value;
			}
			else
			{
				if (value == m_opened)
					return;

				m_opened = value;
				// Tweens from wherever the object is now, using the TweenHint method when that
				// component is present and linear easing otherwise.
				this.Tween01(m_duration,
							x => transform.localPosition = Vector3.Lerp(start, end, x), 
			             	(GetComponent<TweenHint>() ? GetComponent<TweenHint>().GetMethod() : Methods.linear));
			}
		}
	}
}
