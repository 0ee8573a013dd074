/// <summary>
/// Routing of tagged log lines. While target is empty every tag is written; otherwise only the
/// tag equal to target and the tags below it ("test" lets "test" and "test.x" through).
/// </summary>
public static class Logging
{
	public static string target = string.Empty;

	public static void Debug(string tag, string message)
	{
		if (IsTarget(tag))
		{
			UnityEngine.Debug.Log("[" + tag + "] " + message);
		}
	}

	internal static bool IsTarget(string tag)
	{
		var t = target;
		if (string.IsNullOrEmpty(t))
		{
			return true;
		}
		return tag == t || (tag != null && tag.StartsWith(t + "."));
	}
}
