/*
 * Describes a visitor, either another player or an NPC. Name, ids, passport, color variation,
 * rating, level, comment and NPC lines are serialized fields, while follow state is held only in
 * memory. A VisitorModel can be built straight from a UserModel, and its model and texture paths
 * are derived from the passport id and variation number.
 */
using UnityEngine;
using President.Models.Defs;
using System.Collections.Generic;
using President.Models.Apis;

namespace President.Models
{
	public class VisitorModel
	{

		public enum MessageType
		{
			HELLO,
			COMMENT,
			GOODBYE,
		}
		
		[SerializableField ("name")]
		private string m_name;

		[SerializableField ("id")]
		private XorInt m_id;

		[SerializableField ("passportId", "モデルのタイプ")]
		private XorInt m_passportId;
		
		[SerializableField ("variationNum", "カラーバリエーション番号")]
		private XorInt m_variationNum;

		[SerializableField ("isNpc", "NPCかどうか")]
		private bool m_isNpc;
		
		[SerializableField ("rating")]
		protected RatingModel m_rating;

		[SerializableField ("levelId", "ユーザーレベル")]
		protected Def<LevelDef>.Ref m_level;

		[Optional]
		[SerializableField ("comment", "一言コメント")]
		protected CommentModel m_comment;

		/// <summary>
		/// The follow flags have no SerializableField; they come from the constructor or from
		/// SetFollowerStatus.
		/// </summary>
		protected bool m_isFollowed;
		protected bool m_isFollower;
		
		public bool sendThankYou = false;

		[SerializableField ("messages", "NPCがしゃべるメッセージ")]
		[Optional]
		private List<string> m_messages = new List<string>();
		
		[Optional]
		[SerializableField ("delay", "")]
		private XorFloat m_delay = (XorFloat)0.0f;

		public VisitorModel ()
		{
		}
		/// <summary>
		/// Copies the user's fields; isNpc keeps its false default.
		/// </summary>
		public VisitorModel (UserModel user):this (
			user.name,
			user.id,
			user.passport.passportId,
			user.passport.variationNum,
			user.rating,
			user.level.id,
			user.follow,
			user.follower)
		{}


		public VisitorModel (
			string name,
			int id,
			int passportId,
			int variationNum, 
		    RatingModel rating,
		    int level,
			bool follow,
			bool follower,
			bool isNpc = false)
		{
			m_name = name;
			m_id = id;
			m_passportId = passportId;
			m_variationNum = variationNum;
			m_isNpc = isNpc;
			m_rating = rating;
			// Stores the level as a reference by id, which the level property resolves when read.
			m_level = new Def<LevelDef>.Ref (level);
			m_isFollowed = follow;
			m_isFollower = follower;
		}



		public string name {
			get { return m_name; }
		}

		public int id {
			get { return m_id; }
		}

		public int passportId {
			get { return m_passportId; }
		}

		public int variationNum {
			get { return m_variationNum; }
		}

		public bool isNpc {
			get { return m_isNpc; }
		}

		public List<string> messages {
			get { return m_messages; }
		}

		public float delay {
			get { return m_delay; }
		}

		public RatingModel rating {
			get { return m_rating; }
		}

		public LevelDef level {
			get { return m_level.Value; }
			set{ m_level = value.Reference; }
		}

		public string comment {
			// Relies on an implicit conversion from CommentModel to string defined on that type.
			get { return m_comment; }
		}

		public bool isFollow {
			get{ return m_isFollowed; }
			set{ m_isFollowed = value; }
		}

		public bool isFollower {
			get{ return m_isFollower; }
		}
		
		public bool isFollowExchange {
			// True only when the follow holds in both directions.
			get { return isFollow && isFollower; }
		}
		
		public bool isFollowCheck
		{
			get;
			private set;
		}

		public bool hasCapsule
		{
			get;
			set;
		}

		public string filePath {
			get {
				 // Looks up the VisitorDef whose key is the passport id.
				 VisitorDef def = Def<VisitorDef>.Get(passportId);
				return def.modelPath;
			}
		}

		public string texPath {
			get {
				return VisitorDef.texPath(m_variationNum);
			}
		}

		
		public int capsuleId
		{
			get; set;
		}

		public void SetFollowerStatus (bool setFollow, bool setFollower)
		{
			// Records that follow status has been set here, which isFollowCheck then reports.
			isFollowCheck = true;
			m_isFollowed = setFollow;
			m_isFollower = setFollower;
		}
	}
}
