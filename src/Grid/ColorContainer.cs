using System;
using UnityEngine;

namespace President.Grid
{
	/// <summary>
	/// The tint one provider gives a building: a multiplied colour, an added white and a gray
	/// amount. SpriteController multiplies the colours and adds the amounts of all providers, and
	/// OnChange tells it to apply them again.
	/// </summary>
	public class ColorContainer
	{
		Color m_mulColor = Color.white;
		float m_whiteAdd;
		float m_gray;

		public event Action<ColorContainer> OnChange;

		public Color mulColor
		{
			get { return m_mulColor; }
			set { m_mulColor = value; Changed(); }
		}

		public float whiteAdd
		{
			get { return m_whiteAdd; }
			set { m_whiteAdd = value; Changed(); }
		}

		public float gray
		{
			get { return m_gray; }
			set { m_gray = value; Changed(); }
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
