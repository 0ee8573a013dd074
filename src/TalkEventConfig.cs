using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The animations talk events refer to by index (asset "Talk/TalkEventConfig"): moves, scales,
/// fades and vibrations of a character. Times and delays are in seconds.
/// </summary>
public class TalkEventConfig : ScriptableObject
{
	[Serializable]
	public class Move
	{
		public float StartX;
		public float StartY;
		public float EndX;
		public float EndY;
		public float Time;
		public float Delay;
		public iTween.EaseType EaseType;
	}

	[Serializable]
	public class Scale
	{
		public float Start;
		public float End;
		public float Time;
		public float Delay;
		public iTween.EaseType EaseType;
	}

	[Serializable]
	public class Fade
	{
		public float Start;
		public float End;
		public float Time;
		public float Delay;
		public iTween.EaseType EaseType;
	}

	[Serializable]
	public class Vibrate
	{
		/// <summary>
		/// 1 shakes up and down, otherwise sideways.
		/// </summary>
		public int IsVertical;
		public float Range;
		public float Time;
		public float Delay;
	}

	public List<Move> MoveList = new List<Move>();
	public List<Scale> ScaleList = new List<Scale>();
	public List<Fade> FadeList = new List<Fade>();
	public List<Vibrate> VibrateList = new List<Vibrate>();
}
