using System.Text.RegularExpressions;

namespace President
{
	public static class TagStringExtensions
	{
		/// <summary>
		/// The text without its markup tags, as TextSpeech strips them: non-greedy, so
		/// "&lt;b&gt;hi&lt;/b&gt;" becomes "hi".
		/// </summary>
		public static string StripTagsRegex(this string source)
		{
			return Regex.Replace(source, "<.*?>", string.Empty);
		}
	}
}
