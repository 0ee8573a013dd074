/*
 * Plays tutorial voice clips through SoundManager and keeps every key it plays, so
 * ReleasePlayedVoiceAssets can free them all in one pass. SEHandle wraps the sound id that PlaySE
 * returns and converts back to int.
 */
using System;
using System.Collections.Generic;

public class SEHandle
{
	public int handle;

	public SEHandle(int id)
	{
		handle = id;
	}

	public static implicit operator int(SEHandle val)
	{
		return val.handle;
	}
}

public static class InstructorVoicePlayer {

	static List<string> m_LoadedVoiceKeys = new List<string>();

	public static SEHandle Play(int id, bool isStartTutorial)
	{
		string key;
		if(isStartTutorial)
		{
			// The id is padded to three digits, so id 7 gives tu_007, and id 12 in the other
			// branch gives tu2_012.
			key = string.Format("tu_{0}", id.ToString("D3"));
		}
		else
		{
			key = string.Format("tu2_{0}", id.ToString("D3"));
		}

		m_LoadedVoiceKeys.Add(key);
		return new SEHandle(Singleton<SoundManager>.Instance.PlaySE(key, - 1f, 0.0f, false));
	}

	public static void Stop(SEHandle handle)
	{
		Singleton<SoundManager>.Instance.StopSE(handle.handle, 0.0f);
	}

	public static void ReleasePlayedVoiceAssets()
	{
		foreach(var key in m_LoadedVoiceKeys)
		{
			Singleton<SoundManager>.Instance.ReleaseSE(key);
		}
		m_LoadedVoiceKeys.Clear();
		System.GC.Collect();
		UnityUtils.UnloadUnusedAssets();
		System.GC.Collect();
	}
}
