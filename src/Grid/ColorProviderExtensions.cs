using UnityEngine;

namespace President.Grid
{
	public static class ColorProviderExtensions
	{
		/// <summary>
		/// Sets the colour this provider gives its building: the building's sprite multiplies the
		/// colours and adds the effects of all its providers.
		/// </summary>
		public static void UpdateColor(this IColorProvider provider, Color mulColor, float whiteAdd = 0f, float gray = 0f)
		{
			var color = provider.color;
			color.mulColor = mulColor;
			color.whiteAdd = whiteAdd;
			color.gray = gray;
		}
	}
}
