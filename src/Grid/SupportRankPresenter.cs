/*
 * Obsolete building handler that exposes a color container it never changes and releases nothing.
 */
namespace President.Grid
{
	using System;
	using UnityEngine;

	[Obsolete]
	public class SupportRankPresenter : BuildingHandler, IColorProvider
	{
		ColorContainer IColorProvider.color { get { return m_color; } }
		ColorContainer m_color = new ColorContainer();

		// base
		protected override void OnReleaseImpl()
		{
		}
	}
}
