using System;
using UnityEngine;
using President.Models;

namespace President.Grid
{
	/// <summary>
	/// The mode for choosing a rectangle of the city (to store every building in it): the range is
	/// moved and resized by its handles, and shows okColor where isPlacable accepts its area and
	/// ngColor where it does not.
	/// </summary>
	public class GridRangeSelector : GridManipulator
	{
		private Func<RectArea, bool> m_isPlacable;

		public FieldRange range { get; private set; }

		public Color okColor = Color.white;
		public Color ngColor = new Color(1f, 0.3f, 0.3f, 0.5f);

		protected override void SetupInputMode()
		{
			gridInput.SetMode(false, false, true, true, true);
		}

		public void Initalize(FieldRange range, Func<RectArea, bool> isPlacable)
		{
			this.range = range;
			m_isPlacable = isPlacable;
			UpdateState();
		}

		/// <summary>
		/// Colours the range by whether its area is accepted.
		/// </summary>
		public void UpdateState()
		{
			if (range == null)
			{
				return;
			}
			var ok = m_isPlacable == null || m_isPlacable(range.area);
			range.color = ok ? okColor : ngColor;
		}

		private void Update()
		{
			UpdateState();
		}

		protected override void LeaveImpl()
		{
			if (range != null)
			{
				Destroy(range.gameObject);
				range = null;
			}
			base.LeaveImpl();
		}
	}
}
