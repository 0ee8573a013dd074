/*
 * Tweener that colours every tk2d sprite and TextMesh under this object by interpolating between
 * two colours; channels switched off keep each renderer's own value.
 */
using tk2dRuntime.TileMap;
using UnityEngine;

namespace President.Tweening
{
	public class ColorTweener : Tweener
	{
		[SerializeField]
		private Color m_colorFrom = Color.white;

		[SerializeField]
		private Color m_colorTo = Color.black;

		[SerializeField]
		private bool m_tweenRed	= true;

		[SerializeField]
		private bool m_tweenGreen = true;

		[SerializeField]
		private bool m_tweenBlue = true;

		[SerializeField]
		private bool m_tweenAlpha = true;

		protected override void Apply(float val01)
		{
			// 0 gives m_colorFrom and 1 gives m_colorTo; white to black at 0.5 gives (0.5, 0.5,
			// 0.5, 1). Children are searched again on every call.
			Color c = Color.Lerp(m_colorFrom, m_colorTo, val01);

			foreach(var sprite in GetComponentsInChildren<tk2dBaseSprite>())
			{
				Color current = sprite.color;
				if(!m_tweenRed)
					c.r = current.r;
				if(!m_tweenGreen)
					c.g = current.g;
				if(!m_tweenBlue)
					c.b = current.b;
				if(!m_tweenAlpha)
					c.a = current.a;
				sprite.color = c;
			}

			foreach(var text in GetComponentsInChildren<TextMesh>())
			{
				Color current = text.color;
				if(!m_tweenRed)
					c.r = current.r;
				if(!m_tweenGreen)
					c.g = current.g;
				if(!m_tweenBlue)
					c.b = current.b;
				if(!m_tweenAlpha)
					c.a = current.a;
				text.color = c;
			}
		}
	}
}
