/*
 * Holds the NPC rooms read from the serialized "rooms" field. The rooms getter returns that same
 * list.
 */
using System.Collections.Generic;

namespace President.Models
{
	/// <summary>
	/// Npc responsモデル.
	/// </summary>
	public class NpcResponsModel : ModelBase
	{
		public NpcResponsModel()
		{
		}
		
		#region Properties
		// NPCルーム情報
		[SerializableField("rooms")]
		protected List<NpcRoomModel> m_rooms;	
		
		// NPCルーム情報
		public List<NpcRoomModel> rooms { get { return m_rooms;	} }

		#endregion

	}
}
