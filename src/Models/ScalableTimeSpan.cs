/*
 * Wraps a TimeSpan read from serialized data and multiplies it on every read by a process-wide
 * factor set through SetScale, which defaults to 1. Serialize writes the unscaled span, so the
 * factor never reaches stored data. The wrapper properties, Add, the implicit conversion and
 * Equals all go through timeSpan, so they see the factor current at call time. Changing the factor
 * changes the results of instances that already exist.
 */
using System;

namespace President.Models {
	public class ScalableTimeSpan : IObjSerializable, IObjDeserializable {
		#region メソッド

		object IObjSerializable.Serialize(SerializationContext ctx)
		{
			// Writes the raw span, so a saved value does not depend on the current scale.
			return ObjSerializer.Serialize(m_timeSpan, ctx);
		}

		
		void IObjDeserializable.Deserialize(SerializationContext ctx, IDeserializationRoot o)
		{
			m_timeSpan = ObjSerializer.Deserialize<TimeSpan>(o, ctx);
		}


		/// <summary>
		/// 係数を考慮した時間を返す
		/// </summary>
		public TimeSpan timeSpan { get {
				// Applies the current static factor through Mul on each access. Nothing is cached.
				return m_timeSpan.Mul( s_scale );
		}}

		#region 時刻用ラッパー

		/// <summary>
		/// The scaled span, as the cast gives it.
		/// </summary>
		public TimeSpan Value {
			get {
				return timeSpan;
			}
		}

		public int Days {
			get {
				return timeSpan.Days;
			}
		}

		public int Hours {
			get {
				return timeSpan.Hours;
			}
		}

		public int Milliseconds {
			get {
				return timeSpan.Milliseconds;
			}
		}

		public int Minutes {
			get {
				return timeSpan.Minutes;
			}
		}

		public int Seconds {
			get {
				return timeSpan.Seconds;
			}
		}

		public long Ticks {
			get {
				return timeSpan.Ticks;
			}
		}

		public double TotalDays {
			get {
				return timeSpan.TotalDays;
			}
		}

		public double TotalHours {
			get {
				return timeSpan.TotalHours;
			}
		}

		public double TotalMilliseconds {
			get {
				return timeSpan.TotalMilliseconds;
			}
		}

		public double TotalMinutes {
			get {
				return timeSpan.TotalMinutes;
			}
		}

		public double TotalSeconds {
			get {
				return timeSpan.TotalSeconds;
			}
		}

		/// <summary>
		/// 時間を足す
		/// </summary>
		public TimeSpan Add( TimeSpan span )
		{
			// The result is a plain TimeSpan: the scaled span plus the given span unscaled.
			return timeSpan.Add( span );
		}

		#endregion

		/// <summary>
		/// 時間に掛ける係数を設定する
		/// </summary>
		/// <param name="scale">Scale.</param>
		public static void SetScale( float scale )
		{
			// The field is static, so the change applies at once to every instance.
			s_scale = scale;
		}

		/// <summary>
		/// キャスト
		/// </summary>
		public static implicit operator TimeSpan( ScalableTimeSpan span )
		{
			// A null span throws NullReferenceException here.
			return span.timeSpan;
		}
		#endregion




		#region インスタンス変数
		private TimeSpan m_timeSpan;
		#endregion
		#region コンストラクタ

		public ScalableTimeSpan()
		{
		}

		public ScalableTimeSpan( TimeSpan span )
		{
			m_timeSpan = span;
		}
		/// <summary>
		/// Compares scaled values against either a TimeSpan or another ScalableTimeSpan. Anything
		/// else, including null, gives false.
		/// </summary>
		public override bool Equals (object o)
		{
			if( o is TimeSpan ){
				var myObj = timeSpan;
				return myObj.Equals( o );
			} else if( o is ScalableTimeSpan ){
				return timeSpan.Equals( ( o as ScalableTimeSpan ).timeSpan );
			}
			return false;
		}
		#endregion
		#region static インスタンス変数

		/// <summary>
		/// At the default of 1.0, the scaled span equals the stored one.
		/// </summary>
		private static float s_scale = 1.0f;
		#endregion
	} // public class ScalableTimeSpan
} // namespace President.Models
