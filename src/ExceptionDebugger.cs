using System;

/// <summary>
/// Hook called in catch blocks that swallow an exception. An exception that says the platform
/// does not support what the code did (NotSupportedException) is a fault of the build, not of
/// the data, so it is reported as an error even though the caller goes on.
/// </summary>
public static class ExceptionDebugger
{
	public static void DetectUnsupportedException(this Exception e)
	{
		if (e is NotSupportedException)
		{
			UnityEngine.Debug.LogError("unsupported operation: " + e);
		}
	}
}
