/*
 * One serialized character line for the login slot: text, face, voice, and seconds to wait
 * afterward.
 */
using UnityEngine;

namespace President.App.MainStates
{
	public class LoginSlotCharacterMessageModel
	{
		[SerializableField("message")]
		public string  message;

		[SerializableField("body")]
		public string  body;

		[SerializableField("face")]
		public string  face;

		[SerializableField("voice")]
		public string  voice;

		[SerializableField("wait")]
		public float wait;
	}
}
