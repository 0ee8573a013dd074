using UnityEngine;

namespace President.UI
{
	/// <summary>
	/// One button of an AnimatedButtons row. order places it in the row; the row shows it as
	/// usable, shows it greyed and unusable, or leaves it out.
	/// </summary>
	public class AnimatedButton : MonoBehaviour
	{
		public int order;

		private static readonly Color DISABLED_COLOR = Color.gray;

		public AnimatedButtons parent { get; private set; }

		public bool isVisible { get; private set; }

		public void SetParent(AnimatedButtons parent)
		{
			this.parent = parent;
		}

		public void SetAsVisible()
		{
			isVisible = true;
			SetEnable(true);
		}

		public void SetAsDisabled()
		{
			isVisible = true;
			SetEnable(false);
		}

		public void SetAsInvisible()
		{
			isVisible = false;
			SetEnable(false);
		}

		private void SetEnable(bool enable)
		{
			var button = GetComponent<Button>();
			if (button == null)
			{
				return;
			}
			button.SetEnable(enable);
			var c = enable ? Color.white : DISABLED_COLOR;
			var alpha = button.GetColor().a;
			button.SetColor(new Color(c.r, c.g, c.b, alpha));
		}
	}
}
