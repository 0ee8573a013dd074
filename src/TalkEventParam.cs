using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One talk of the talk panel (asset "Talk/TalkEvent&lt;n&gt;"): the characters who speak, and the
/// events played one after another. Param of an event indexes the matching list of the
/// TalkEventConfig; IsWait 1 waits for its animation before the next event.
/// </summary>
public class TalkEventParam : ScriptableObject
{
	[Serializable]
	public class TalkCharacter
	{
		public string Name;
	}

	[Serializable]
	public class TalkHeader
	{
		public List<TalkCharacter> Characters = new List<TalkCharacter>();
	}

	[Serializable]
	public class TalkLine
	{
		/// <summary>
		/// Index into Header.Characters of the one speaking.
		/// </summary>
		public int TalkingCharacterId;
		public string Message;
	}

	[Serializable]
	public class TalkEvent
	{
		public ACTION ActionType;
		public POSITION Position;
		public int Param;
		public int IsWait;
		public TalkLine Talk = new TalkLine();
	}

	public TalkHeader Header = new TalkHeader();
	public List<TalkEvent> EventArray = new List<TalkEvent>();
}
