/*
 * Defines two mission conditions that advance on mob events. Each has a hand-written deserializer
 * that reads keys by name, a description built from a localized format string, and a CanProgress
 * filter that checks the event before the base check. In Deserialize, TryPush enters a key only
 * when it is present, and Pop steps back out of it. A missing optional key leaves its field
 * unchanged.
 */
using UnityEngine;
using President.Models.Defs;
using Message;

namespace President.Models
{
	[StaticSerializable]
	[SubClass(ConditionType.MOB_BALLOON)]
	public class MobBallonCondition : MobCondition, IStaticSerializable
	{
		/// <summary>
		/// Serialized key names differ from the field names; for example, m_mob is read from
		/// "mobId".
		/// </summary>
		static DicKey __m_mob = new DicKey("mobId");
		static DicKey __id = new DicKey("id");
		static DicKey __m_value = new DicKey("value");
		static DicKey __incrementable = new DicKey("incrementable");
		static DicKey __description = new DicKey("desc");
		static DicKey __progress =  new DicKey("prog");

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot src = null;

			// mob
			if (dic.TryPush(__m_mob))
			{
				src = dic;
				// A null entry leaves m_mob null. Otherwise the integer id is wrapped in an XorInt
				// built with ctx and used as the Def reference.
				m_mob = src != null && !src.isNull
					? new Def<MobDef>.Ref(new XorInt(System.Convert.ToInt32(src.intValue), ctx))
					: null;

				// Every successful TryPush is matched by a Pop, so the next key is looked up at
				// the object's own level.
				dic.Pop();
			}

			// id
			if (dic.TryPush(__id))
			{
				src = dic;
				id = src.intValue;
				dic.Pop();
			}

			// value
			if (dic.TryPush(__m_value))
			{
				src = dic;
				m_value = (XorLong) ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), src);
				dic.Pop();
			}

			// incrementable
			if (dic.TryPush(__incrementable))
			{
				src = dic;
				incrementable = src.boolValue;
				dic.Pop();
			}

			// description
			if (dic.TryPush(__description))
			{
				src = dic;
				// A plain string is taken as it is, and any other shape goes through ObjSerializer
				// to become a string.
				description = !src.isString ? (string) ObjSerializer.DeserializeImpl(ctx, typeof(string), src) : src.stringValue;
				dic.Pop();
			}


			// progress
			if (dic.TryPush(__progress))
			{
				src = dic;
				progress = !src.isString ? (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), src) : src.stringValue;
				dic.Pop();
			}

		}

		public override string GetDescription()
		{
			// The message key depends on whether a specific mob is set; either format gets value
			// as {0}.
			var strKey = GameString.GetString(mob != null
				? Common_msg.MISSION_TRIGGER_MOB_BALLOON
				: Common_msg.MISSION_TRIGGER_MOB_BALLOON_ANY
			);

			var description = string.Format(strKey, value);
			return description;
		}

		/// <summary>
		/// Only THOUGHT events from a mob that has no mission reach the base check; any other
		/// object or event type returns false.
		/// </summary>
		public override bool CanProgress(object param)
		{
			var e = param as MobController.MobEvent;
			if (e == null ||
				e.type != MobController.MobEvent.Type.THOUGHT ||
				e.mob.mission != null)
			{
				return false;
			}

			return base.CanProgress(param);
		}
	}

	[SubClass(ConditionType.MOB_TYPE_TAP)]
	[StaticSerializable]
	public class MobTypeTapCondition : MobCondition, IStaticSerializable
	{
		/// <summary>
		/// These two fields are written under the same names that Deserialize reads back.
		/// </summary>
		[SerializableField("mobType")]
		protected MobType mobType;


		[SerializableField("mobTypeName")]
		protected TranslateModel mobName;

		static DicKey __mobType = new DicKey("mobType");
		static DicKey __mobName = new DicKey("mobTypeName");
		static DicKey __m_mob = new DicKey("mobId");
		static DicKey __id = new DicKey("id");
		static DicKey __m_value = new DicKey("value");
		static DicKey __incrementable = new DicKey("incrementable");
		static DicKey __description = new DicKey("desc");
		static DicKey __progress = new DicKey("prog");




		/// <summary>
		/// mobType and mobTypeName are read with Push, without a presence test, unlike the optional
		/// keys that follow.
		/// </summary>
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot src = null;

			// mobtype
			src = dic.Push(__mobType);
			// The enum result is unboxed as int before the cast to MobType.
			this.mobType = (MobType)(int) ObjSerializer.DeserializeEnum(ctx, typeof(MobType), src);
			dic.Pop();

			// mobTypeName
			src = dic.Push(__mobName);
			this.mobName = (TranslateModel) ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), src);
			dic.Pop();

			if (dic.TryPush(__m_mob))
			{
				src = dic;
				m_mob = src != null && !src.isNull
					? new Def<MobDef>.Ref(new XorInt(System.Convert.ToInt32(src.intValue), ctx))
					: null;

				dic.Pop();
			}

			// id
			if (dic.TryPush(__id))
			{
				src = dic;
				id = src.intValue;
				dic.Pop();
			}

			// value
			if (dic.TryPush(__m_value))
			{
				src = dic;
				m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), src);
				dic.Pop();
			}

			// incrementable
			if (dic.TryPush(__incrementable))
			{
				src = dic;
				incrementable = src.boolValue;
				dic.Pop();
			}

			// description
			if (dic.TryPush(__description))
			{
				src = dic;
				description = !src.isString ? (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), src) : src.stringValue;
				dic.Pop();
			}


			// progress
			if (dic.TryPush(__progress))
			{
				src = dic;
				progress = !src.isString ? (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), src) : src.stringValue;
				dic.Pop();
			}
		}

		public override string GetDescription()
		{
			var strKey = GameString.GetString(Common_msg.MISSION_TRIGGER_MOB_TYPE_TAP);
			// mobName is turned into a string by its explicit cast and fills {0}, and value fills
			// {1}.
			var description = string.Format(strKey, (string)mobName, value);
			return description;
		}

		/// <summary>
		/// Only TAP events on a mob whose def type equals mobType reach the base check.
		/// </summary>
		public override bool CanProgress(object param)
		{
			var e = param as MobController.MobEvent;
			if (e == null ||
				e.type != MobController.MobEvent.Type.TAP ||
				e.mob.def.type != mobType)
			{
				return false;
			}

			return base.CanProgress(param);
		}

	}


}
