/*
 * Defines a chance-based mission condition: each GetCurrentValue call draws a random number and
 * returns 1 or 0 against a configured rate. The rate is required during deserialization.
 */
using UnityEngine;

namespace President.Models
{
	[StaticSerializable]
	[SubClass(ConditionType.RATE)]
	public class RateCondition : TargetUserCondtion, IStaticSerializable
	{
		[SerializableField("rate")]
		protected XorInt m_rate;

		public RateCondition()
			: base()
		{
		}

		#region Static Serialization

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot tmp = null;

			// rate is required: it is read through Push with no TryPush guard and wrapped in an
			// XorInt built with ctx.
			tmp = dic.Push(__m_rate);
				m_rate = new XorInt(tmp.intValue, ctx);
			dic.Pop();
			if (dic.TryPush(__id)) { tmp = dic; id = tmp.intValue; dic.Pop(); }
			if (dic.TryPush(__m_value)) { tmp = dic; m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), tmp); dic.Pop(); }
			if (dic.TryPush(__incrementable)) { tmp = dic; incrementable = tmp.boolValue; dic.Pop(); }
			if (dic.TryPush(__description)) { tmp = dic; description = tmp.isString ? tmp.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), tmp); dic.Pop(); }
			if (dic.TryPush(__progress)) { tmp = dic; progress = tmp.isString ? tmp.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), tmp); dic.Pop(); }
		}

		private static DicKey	__m_rate = new DicKey("rate");
		private static DicKey	__id = new DicKey("id");
		private static DicKey	__m_value = new DicKey("value");
		private static DicKey	__incrementable = new DicKey("incrementable");
		private static DicKey	__description = new DicKey("desc");
		private static DicKey	__progress = new DicKey("prog");

		#endregion

		public int rate { get { return (int)m_rate; } }

		public override string GetDescription()
		{
			return string.Empty;
		}

		public override SpriteRepresentation GetIcon()
		{
			return SpriteRepresentation.UI("CB_UI_Icon_Present01_A_001");
		}

		public override long GetCurrentValue(UserModel user)
		{
			// With int arguments, Random.Range(0,100) yields 0 to 99, and the result is 1 when the
			// draw is at most rate. For example, rate 30 gives 1 for 31 of 100 draws. Rate 0 still
			// gives 1 on a draw of 0, rate 99 or above always gives 1, and a negative rate never
			// does. Repeated calls can disagree.
			return UnityEngine.Random.Range(0,100) > rate ? 0 : 1;
		}
	}
	
}
