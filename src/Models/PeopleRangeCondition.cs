/*
 * Condition met while the user's population lies inside a configured range. Deserialize reads min
 * and max before the optional shared keys. GetCurrentValue turns the range test into 1 or 0
 * against a fixed target of 1, so value plays no part in the check. GetDescription formats
 * GetTargetValue, so its message receives 1.
 */
using UnityEngine;

namespace President.Models
{
	/// <summary>
	/// 팝 범위 제한 컨디션
	/// </summary>
	[SubClassAttribute(ConditionType.PEOPLE_RANGE)]
	[StaticSerializableAttribute]
	public class PeopleRangeCondition : TargetUserCondtion, IStaticSerializable
	{
		/// <summary>
		/// Inclusive lower bound on the current population.
		/// </summary>
		[SerializableFieldAttribute("min")]
		protected XorLong m_min;
		
		/// <summary>
		/// Inclusive upper bound, compared only when it is not the -1 sentinel.
		/// </summary>
		[SerializableFieldAttribute("max")]
		protected XorLong m_max;

		public PeopleRangeCondition(){}
		
		private static DicKey __m_min = new DicKey("min");
		private static DicKey __m_max = new DicKey("max");
		private static DicKey __id = new DicKey("id");
		private static DicKey __m_value = new DicKey("value");
		private static DicKey __incrementable = new DicKey("incrementable");
		private static DicKey __description = new DicKey("desc");
		private static DicKey __progress = new DicKey("prog");
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
			IDeserializationRoot __temp_value;
			// min and max are read unconditionally with Push, unlike the shared keys below, which
			// are skipped when absent.
			__temp_value = dic.Push(__m_min);
			m_min = (XorLong) ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), __temp_value);
			dic.Pop();
			
			__temp_value = dic.Push(__m_max);
			m_max = (XorLong) ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), __temp_value);
			dic.Pop();
			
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
		/// 최소 조건 팝
		/// </summary>
		public long min { get { return m_min; } }
		
		/// <summary>
		/// 최대 조건 팝, -1이면 최대 제한 없음
		/// </summary>
		public long max { get { return m_max; } }

		public override string GetDescription()
		{
			return string.Format(GameString.GetString(Message.Common_msg.MISSION_TRIGGER_PEOPLE), GetTargetValue());
		}

		public override SpriteRepresentation GetIcon()
		{
			return SpriteRepresentation.UI("CB_UI_Icon_Population02_A_001");
		}
		
		public override long GetTargetValue()
		{
			return 1;
		}
		
		public override long GetCurrentValue(UserModel user)
		{	
			long current = user.population.currentPeople;
			
			// With min 10 and max 20, populations 10 through 20 give 1 and 21 gives 0, since both
			// ends are inclusive.
			if(max != -1)
			{
				return min <= current && current <= max ? 1 : 0;
			}
			else
			{
				// A max of -1 drops the upper check, so with min 10 any population from 10 up
				// gives 1.
				return min <= current ? 1 : 0;
			}
		}
	}
}
