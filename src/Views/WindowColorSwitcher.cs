using UnityEngine;

namespace President.Views
{
	/// <summary>
	/// Tints the whole window of a panel (its sprites and texts) with one colour.
	/// </summary>
	public class WindowColorSwitcher : MonoBehaviour
	{
		private Color m_color = Color.white;

		public Color color
		{
			get { return m_color; }
			set
			{
				m_color = value;
				foreach (var sprite in GetComponentsInChildren<tk2dBaseSprite>(true))
				{
					sprite.color = value;
				}
				foreach (var text in GetComponentsInChildren<TextMesh>(true))
				{
					text.color = value;
				}
			}
		}
	}
}
