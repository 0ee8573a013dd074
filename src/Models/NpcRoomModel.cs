using UnityEngine;
using System.Collections.Generic;
using President.ViewModels;

namespace President.Models
{
	/// <summary>
	/// Npcルームモデル.
	/// npcルームの情報
	/// </summary>
	public class NpcRoomModel : ModelBase
	{
		#region member

		// NPCRoom ID
		[SerializableField("npcRoomId")]
		protected XorInt m_npcId;	

		/// <summary>
		/// NPCRoomID
		/// </summary>
		public int npcId { get { return m_npcId;} }
	
		/// <summary>
		/// ファイル名 (imageId)
		/// </summary>
		[SerializableField("fileName")]
		public string icon{get;private set;}

		/// <summary>
		/// npc用クエスト 
		/// </summary>
		[SerializableField("quest")]
		private List<NpcQuestModel> quests{get{return new List<NpcQuestModel>();}}
		#endregion
		
		/// <summary>
		/// Room model filled by the serializer; npcId reads the XorInt field through its implicit
		/// conversion to int.
		/// </summary>
		public NpcRoomModel () : base()
		{
		}


	}
}
