/*
 * Sets this object's local scale from the Vector3 at m_targetPath, at once when m_duration is zero
 * and otherwise by a linear tween from the current scale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using President.ViewModels;
using System;
using President.Tweening;

namespace President.Binders
{
	public class LocalScaleBinder : Binder
	{
		[SerializeField] private string	m_targetPath;
		[SerializeField] protected float m_duration;

		private Transform m_transform;
		/// <summary>
		/// Holds the last bound scale, seeded in AwakeImpl; no tween starts when the new value
		/// equals it.
		/// </summary>
		private Vector3 m_curPos;
		
		public override IEnumerable<string> GetTargets()
		{
		    yield return m_targetPath;
		}
		
		protected override void AwakeImpl()
		{
		    m_transform = transform;
		    m_curPos = m_transform.localScale;
		}
		
		public void Set(string path)
		{
		    m_targetPath = path;
		}
		public override void Refresh()
		{
		    Vector3 trans = GetValue<Vector3>(m_targetPath);
			if (m_duration.Equals(0))
			{
				m_transform.UpdateLocalScale(trans);
			}
			else
			{
				if (m_curPos != trans)
				{
					var start = transform.localScale;
					this.Tween01(m_duration,
						x => transform.localScale = Vector3.Lerp(start, trans, x),
						Methods.linear);
				}
			}
			m_curPos = trans;
		}
	}
}
