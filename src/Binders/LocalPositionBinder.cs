/*
 * Moves this object's local position to the Vector3 at m_targetPath, snapping when m_duration is
 * zero and otherwise tweening linearly from the current position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using President.Tweening;

namespace President.Binders
{
	public class LocalPositionBinder : Binder
	{
		#region Constructors

		#endregion

		#region Fields

		[SerializeField] private string	m_targetPath;

		[SerializeField] protected float m_duration;

		private Transform m_transform;
		/// <summary>
		/// Last bound value, seeded from the starting position in AwakeImpl; a tween starts only
		/// when a new value differs from this value, not from the live position.
		/// </summary>
		private Vector3 m_curPos;

		#endregion

		#region Methods

		public override IEnumerable<string> GetTargets()
		{
			yield return m_targetPath;
		}

		protected override void AwakeImpl()
		{
			m_transform = transform;
			m_curPos = m_transform.localPosition;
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
				m_transform.UpdateLocalPosition(trans);
			}
			else
			{
				if (m_curPos != trans)
				{
					var start = transform.localPosition;
					this.Tween01(m_duration,
						x => transform.localPosition = Vector3.Lerp(start, trans, x),
						Methods.linear);
				}
			}
			m_curPos = trans;
		}
		#endregion
	}
}
