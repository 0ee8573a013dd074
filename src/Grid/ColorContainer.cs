using System;
using UnityEngine;

namespace President.Grid
{
	/// <summary>
	/// The tint one provider gives a building: a multiplied colour, an added white and a gray
	/// amount. SpriteController multiplies the colours and adds the amounts of all providers, and
	/// OnChange tells it to apply them again. While disabled it gives no tint (white, no added
	/// white, no gray) and keeps its values for when it is enabled again.
	/// </summary>
	public class ColorContainer
	{
		Color m_mulColor = Color.white;
		float m_whiteAdd;
		float m_gray;
		bool m_enabled = true;

		public event Action<ColorContainer> OnChange;

		public Color mulColor
		{
			get { return m_enabled ? m_mulColor : Color.white; }
			set { m_mulColor = value; Changed(); }
		}

		public float whiteAdd
		{
			get { return m_enabled ? m_whiteAdd : 0f; }
			set { m_whiteAdd = value; Changed(); }
		}

		public float gray
		{
			get { return m_enabled ? m_gray : 0f; }
			set { m_gray = value; Changed(); }
		}

		public bool enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; Changed(); }
		}

		/// <summary>
		/// Back to no tint: white, no added white, no gray.
		/// </summary>
		public void Reset()
		{
			m_mulColor = Color.white;
			m_whiteAdd = 0f;
			m_gray = 0f;
			Changed();
		}

		void Changed()
		{
			var handler = OnChange;
			if (handler != null)
			{
				handler(this);
			}
		}
	}
}
