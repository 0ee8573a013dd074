/*
 * Deserializes a building of the OBJECT type from a keyed node and reports it as already built,
 * with no start, completion or collection time. Deserialize walks the keys in a fixed order.
 * Optional keys are read only when TryPush finds them, while buildingId, level, x, y and rotation
 * are pushed unconditionally. BelongsToUser copies the building's parameters, position and
 * rotation into a new BuildingModel owned by the given user, and EnterUserArea raises
 * COME_USER_AREA for listeners.
 */
using System;
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
	[StaticSerializable, SubClass(BuildingType.OBJECT)]
	public class BlankBuildingModel : BuildingModel, IStaticSerializable
	{
		// 他プレイヤの都市のId
		[SerializableField("id"), Optional]
		protected XorInt m_id;
		/// <summary>
		/// Reads back the value stored from the "id" key, converted implicitly from XorInt to int.
		/// </summary>
		public int id { get { return m_id; } }

		#region シリアライズ
		/// <summary>
		/// Keys mirror the serialized names, which differ from the field names in two cases:
		/// "buildingId" fills m_def and "userId" fills m_user.
		/// </summary>
		private static DicKey __m_id = new DicKey("id");
		private static DicKey __m_promotion = new DicKey("promotion");
		private static DicKey __m_def = new DicKey("buildingId");
		private static DicKey __m_level = new DicKey("level");
		private static DicKey __m_user = new DicKey("userId");
		private static DicKey __m_x = new DicKey("x");
		private static DicKey __m_y = new DicKey("y");
		private static DicKey __m_rotation = new DicKey("rotation");
		private static DicKey __m_productItem = new DicKey("productItem");
		private static DicKey __m_buildStartedAt = new DicKey("buildStartedAt");
		private static DicKey __m_completedAt = new DicKey("completedAt");
		private static DicKey __m_collectedAt = new DicKey("collectedAt");
		private static DicKey __m_activeSkillInvokeAt = new DicKey("activeSkillInvokeAt");
		private static DicKey __m_abilities = new DicKey("abilities");
		private static DicKey __m_hash = new DicKey("hash");
		private static DicKey __m_version = new DicKey("version");

		/// <summary>
		/// Every successful TryPush or Push is paired with a Pop, so the node returns to the
		/// building level before the next key; without a Pop, later keys would be looked up inside
		/// the child.
		/// </summary>
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			// Holds the child for keys read with Push; keys read with TryPush take their value
			// from dic itself.
			IDeserializationRoot node = null;
			if (dic.TryPush(__m_id))
			{
				m_id = new XorInt(dic.intValue, ctx);
				dic.Pop();
			}
			if (dic.TryPush(__m_promotion))
			{
				m_promotion = (BuildingPromotionModel)ObjSerializer.DeserializeObject(ctx, typeof(BuildingPromotionModel), dic);
				dic.Pop();
			}

			node = dic.Push(__m_def);
			// A missing or null buildingId leaves m_def null; otherwise the integer becomes a
			// Def<BuildingDef>.Ref.
			m_def = (node != null && !node.isNull) ? new Def<BuildingDef>.Ref(new XorInt(Convert.ToInt32(node.intValue), ctx)) : null;
			dic.Pop();

			node = dic.Push(__m_level);
			m_level = new XorInt(node.intValue, ctx);
			dic.Pop();

			if (dic.TryPush(__m_user))
			{
				m_user = (Users.Ref)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(Users.Ref), dic);
				dic.Pop();
			}

			node = dic.Push(__m_x);
			m_x = new XorInt(node.intValue, ctx);
			dic.Pop();

			node = dic.Push(__m_y);
			m_y = new XorInt(node.intValue, ctx);
			dic.Pop();

			node = dic.Push(__m_rotation);
			// rotation is stored as a bool, not as an angle.
			m_rotation = node.boolValue;
			dic.Pop();

			if (dic.TryPush(__m_productItem))
			{
				m_productItem = (ProductItemModel)ObjSerializer.DeserializeImpl(ctx, typeof(ProductItemModel), dic);
				dic.Pop();
			}
			if (dic.TryPush(__m_buildStartedAt))
			{
				m_buildStartedAt = (DateTime)ObjSerializer.DeserializeDateTime(ctx, typeof(DateTime), dic);
				dic.Pop();
			}
			if (dic.TryPush(__m_completedAt))
			{
				m_completedAt = (DateTime)ObjSerializer.DeserializeDateTime(ctx, typeof(DateTime), dic);
				dic.Pop();
			}
			if (dic.TryPush(__m_collectedAt))
			{
				m_collectedAt = (DateTime)ObjSerializer.DeserializeDateTime(ctx, typeof(DateTime), dic);
				dic.Pop();
			}
			if (dic.TryPush(__m_activeSkillInvokeAt))
			{
				m_activeSkillInvokeAt = (DateTime)ObjSerializer.DeserializeDateTime(ctx, typeof(DateTime), dic);
				dic.Pop();
			}
			if (dic.TryPush(__m_abilities))
			{
				m_abilities = (BuildingAbilities)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(BuildingAbilities), dic);
				dic.Pop();
			}
			if (dic.TryPush(__m_hash))
			{
				// Takes the string directly when the node already holds one, and falls back to the
				// general deserializer for any other shape.
				m_hash = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
				dic.Pop();
			}
			if (dic.TryPush(__m_version))
			{
				m_version = new XorInt(dic.intValue, ctx);
				dic.Pop();
			}
		}
		#endregion

		#region プロパティ
		// 建築完了状態
		public override bool completed { get { return true; } }
		// 建築完了日時
		public override DateTime completedAt { get { return DateTimeUtil.NotStarted; } }
		// 回収日時
		public override DateTime collectedAt { get { return DateTimeUtil.NotStarted; } }
		// 建設開始日時
		public override DateTime buildStartedAt { get { return DateTimeUtil.NotStarted; } }
		// ユーザ
		private Users.Ref m_user;
		/// <summary>
		/// Lazily replaces a missing owner with Users.Ref(0) and caches it, so repeated reads
		/// return the same instance; a user read from "userId" is returned as is.
		/// </summary>
		public override Users.Ref user
		{
			get
			{
				if (m_user == null){ 
					m_user = new Users.Ref(0); // 非所属
				}
				return m_user;
			}
		}
		#endregion

		// 指定ユーザが所有する建物を生成する
		public BuildingModel BelongsToUser(string hash, UserModel user)
		{ 
			// Only buildingParam, x, y and rotation of this object go into the constructor, then
			// completed and buildStartedAt are copied, which are always true and
			// DateTimeUtil.NotStarted because of the overrides above.
			var buy = new BuildingModel(buildingParam, x, y, rotation, hash, user, 0);
			buy.completed = completed;
			buy.buildStartedAt = buildStartedAt;
			return buy;
		}

		// ユーザエリアに入る際に呼ばれる
		public void EnterUserArea()
		{
			// Raised on this object only; no state changes here.
			Emit(EventType.COME_USER_AREA);
		}
	}
}
