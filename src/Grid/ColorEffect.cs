namespace President.Grid
{
	/// <summary>
	/// The shading added on top of a colour: whiteAdd brightens towards white, gray (0 to 1)
	/// turns the picture monochrome. Effects of several providers add up.
	/// </summary>
	public struct ColorEffect
	{
		public ColorEffect(float whiteAdd, float gray)
		{
			this.whiteAdd = whiteAdd;
			this.gray = gray;
		}

		public float whiteAdd;
		public float gray;
	}
}
