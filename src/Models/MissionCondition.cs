/*
 * Condition marked Obsolete whose value is read as a mission definition id. Deserialize loads the
 * shared fields from optional keys. Current and target are both fixed at 1, so when incrementable
 * is false or no progress model is passed, the base IsValid check passes for any user.
 */
using System;
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
	[SubClassAttribute(ConditionType.MISSION)]
	[StaticSerializableAttribute]
	[Obsolete]
	public class MissionCondition : TargetUserCondtion, IStaticSerializable
	{
		public MissionCondition(){}
		
		private static DicKey __id = new DicKey("id");
		private static DicKey __m_value = new DicKey("value");
		private static DicKey __incrementable = new DicKey("incrementable");
		private static DicKey __description = new DicKey("desc");
		private static DicKey __progress = new DicKey("prog");
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
			IDeserializationRoot __temp_value;
			if (dic.TryPush(__id)) {
				__temp_value = dic;
				id = __temp_value.intValue;
				dic.Pop();
			}
			if (dic.TryPush(__m_value)) {
				__temp_value = dic; 
				m_value = (XorLong) ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), __temp_value);
				dic.Pop();
			}
			if (dic.TryPush(__incrementable)) {
				__temp_value = dic;
				incrementable = __temp_value.boolValue;
				dic.Pop();
			}
			if (dic.TryPush(__description)) {
				__temp_value = dic;
				description = (__temp_value.isString) ? __temp_value.stringValue : (string) ObjSerializer.DeserializeImpl(ctx, typeof(string), __temp_value);
				dic.Pop();
			}
			if (dic.TryPush(__progress)) {
				__temp_value = dic;
				progress = (__temp_value.isString) ? __temp_value.stringValue : (string) ObjSerializer.DeserializeImpl(ctx, typeof(string), __temp_value);
				dic.Pop();
			}
		}
		
		/// <summary>
		/// SafeGet is checked first, so the mission property returns null for an id SafeGet cannot
		/// find and calls Get only when it can.
		/// </summary>
		private bool hasMission { get { return Def<MissionDef>.SafeGet((int)value) != null; } }
		public MissionDef mission { get { return hasMission ? Def<MissionDef>.Get((int)value) : null; } }


		public override long GetCurrentValue(UserModel user)
		{
			// This constant matches the fixed target of 1 below, whatever the user's state.
			return 1;
		}

		public override long GetTargetValue()
		{
			return 1;
		}

	}
}
