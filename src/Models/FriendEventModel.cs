/*
 * Serialized friend event holding a key and a MissionDef, plus a compatibility version that starts
 * at 1 and keeps that value unless deserialization sets it.
 */
using President.Models.Defs;

namespace President.Models
{
	public class FriendEventModel : IHasCompatibleVersion
	{
		[SerializableField ("key")]
		protected string m_key;

		[SerializableField ("mission")]
		protected MissionDef m_mission;

		[TemporaryOptional]
		[SerializableField ("acv")]
		private XorInt m_compatibleVersion = (XorInt)1;

		public FriendEventModel ()
		{
		}

		public string key {
			get { return m_key; }
		}

		public MissionDef mission {
			get { return m_mission; }
		}

		public int compatibleVersion {
			get { return m_compatibleVersion; }
		}
	}
}
