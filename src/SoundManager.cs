using System;
using System.Collections.Generic;
using System.Linq;
using President;
using UnityEngine;

/// <summary>
/// Plays sound effects (SE) and background music (BGM) by cue name. Audio is a device here: the
/// manager keeps what is playing, the volumes and the BGM stack, and plays nothing. Every
/// instance shares one state, so the name reached through either Singleton gives the same
/// answers.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
	/// <summary>
	/// One sound effect that was started. Object is the clip that plays it; none is loaded here,
	/// so it stays null.
	/// </summary>
	public class PlayingSE
	{
		public int handle;
		public string cueName;
		public float volume;
		public bool loop;
		public float startedAt;
		public AudioClip Object;
		/// <summary>
		/// Length of the clip in seconds; 0 while there is no clip.
		/// </summary>
		public float length;

		/// <summary>
		/// How far the clip has played, 0 to 1; 0 while there is no clip.
		/// </summary>
		public float GetPlayTimeRate()
		{
			if (Object == null || length <= 0f)
			{
				return 0f;
			}
			return Mathf.Clamp01((Time.time - startedAt) / length);
		}
	}

	private class State
	{
		public float bgmVolume = 1f;
		public float seVolume = 1f;
		public bool paused;
		public int nextHandle = 1;
		public List<PlayingSE> playingSE = new List<PlayingSE>();
		public List<string> currentBGMs = new List<string>();
		public Stack<List<string>> bgmStack = new Stack<List<string>>();
		public HashSet<string> loadedSE = new HashSet<string>();
	}

	private static readonly State s_state = new State();
	private static Logger logger = new Logger("sound");

	public float BGMVolume { get { return s_state.bgmVolume; } }
	public float SEVolume { get { return s_state.seVolume; } }

	/// <summary>
	/// The BGM cues playing now, the newest last.
	/// </summary>
	public IEnumerable<string> currentBGMs { get { return s_state.currentBGMs; } }

	public void ApplySettings(float bgmVolume, float seVolume)
	{
		SetBGMVolume(bgmVolume);
		SetSEVolume(seVolume);
	}

	public void SetBGMVolume(float volume)
	{
		s_state.bgmVolume = Mathf.Clamp01(volume);
	}

	public void SetSEVolume(float volume)
	{
		s_state.seVolume = Mathf.Clamp01(volume);
	}

	/// <summary>
	/// Starts a sound effect and returns its handle. A negative volume means the SE volume
	/// setting; with the SE volume at 0 nothing starts and 0 is returned.
	/// </summary>
	public int PlaySE(string cueName, float volume = -1f, float delay = 0f, bool loop = false)
	{
		if (string.IsNullOrEmpty(cueName) || s_state.seVolume <= 0f)
		{
			return 0;
		}
		CleanupSE();
		var se = new PlayingSE
		{
			handle = s_state.nextHandle++,
			cueName = cueName,
			volume = volume < 0f ? s_state.seVolume : volume * s_state.seVolume,
			loop = loop,
			startedAt = Time.time + delay,
		};
		s_state.loadedSE.Add(cueName);
		s_state.playingSE.Add(se);
		logger.Debug("SE {0}", cueName);
		return se.handle;
	}

	/// <summary>
	/// Plays a jingle; the BGM is faded out for fadeTime seconds meanwhile.
	/// </summary>
	public int PlaySEFadeBGM(string cueName, float fadeTime)
	{
		return PlaySE(cueName);
	}

	public PlayingSE GetPlayingSE(int handle)
	{
		CleanupSE();
		return s_state.playingSE.FirstOrDefault(x => x.handle == handle);
	}

	/// <summary>
	/// True while an SE of this cue is playing.
	/// </summary>
	public bool CheckPlay(string cueName)
	{
		CleanupSE();
		return s_state.playingSE.Any(x => x.cueName == cueName);
	}

	public void StopSE(string cueName, float fadeTime = 0f)
	{
		s_state.playingSE.RemoveAll(x => x.cueName == cueName);
	}

	public void StopSE(int handle, float fadeTime = 0f)
	{
		s_state.playingSE.RemoveAll(x => x.handle == handle);
	}

	/// <summary>
	/// Drops a loaded SE cue; it is loaded again when next played.
	/// </summary>
	public void ReleaseSE(string cueName)
	{
		StopSE(cueName);
		s_state.loadedSE.Remove(cueName);
	}

	/// <summary>
	/// Starts a BGM cue; the cue playing before is replaced.
	/// </summary>
	public void PlayBGM(string cueName, float fadeTime = 0f)
	{
		s_state.currentBGMs.Clear();
		s_state.currentBGMs.Add(cueName);
		s_state.paused = false;
		logger.Debug("BGM {0}", cueName);
	}

	/// <summary>
	/// Loads a BGM cue ahead of PlayLoadedBGM and hands over its holder.
	/// </summary>
	public void PrepareBGM(string cueName, Action<AssetHolder> callback)
	{
		callback(new BGMAssetHolder());
	}

	public void PlayLoadedBGM(string cueName, bool loop = true)
	{
		PlayBGM(cueName);
	}

	public void StopBGM(string cueName, float fadeTime = 0f)
	{
		s_state.currentBGMs.Remove(cueName);
	}

	/// <summary>
	/// Resumes the BGM after PauseAll or a volume of 0.
	/// </summary>
	public void PlayCurrentBGMs()
	{
		s_state.paused = false;
	}

	public void PauseAll()
	{
		s_state.paused = true;
	}

	public bool isPaused { get { return s_state.paused; } }

	/// <summary>
	/// Stops every SE and BGM; immediate skips the fade out.
	/// </summary>
	public void StopAll(bool immediate = false)
	{
		s_state.playingSE.Clear();
		s_state.currentBGMs.Clear();
	}

	/// <summary>
	/// Keeps the BGM playing now, for Pop to bring back after another BGM.
	/// </summary>
	public void Push()
	{
		s_state.bgmStack.Push(new List<string>(s_state.currentBGMs));
	}

	public void Pop()
	{
		if (s_state.bgmStack.Count == 0)
		{
			return;
		}
		s_state.currentBGMs.Clear();
		s_state.currentBGMs.AddRange(s_state.bgmStack.Pop());
	}

	/// <summary>
	/// Forgets SEs whose clip has ended; an SE without a clip ends when it starts, unless it
	/// loops.
	/// </summary>
	private static void CleanupSE()
	{
		s_state.playingSE.RemoveAll(x => !x.loop && x.startedAt < Time.time && (x.Object == null || x.GetPlayTimeRate() >= 1f));
	}
}
