using Message;

namespace President
{
	public static class CommonMsgExtensions
	{
		/// <summary>
		/// The text of the message in the current language, as GameString.GetString(id) gives it.
		/// </summary>
		public static string GetString(this Common_msg id)
		{
			return GameString.GetString(id);
		}
	}
}
