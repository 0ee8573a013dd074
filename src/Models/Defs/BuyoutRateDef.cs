/*
 * Turns keyframe lists from data into two Unity curves that give the buyout price multiplier and
 * the success-rate multiplier. Each curve is built lazily on first use and then cached. Price and
 * success multipliers come from direct curve evaluation. The inverse, from a multiplier back to a
 * success rate, is found by bisection over the time range of the success keyframes.
 * CurveKeyframeModel carries one keyframe and stores it as a list of four floats.
 */
using System.Collections.Generic;
using UnityEngine;

namespace President.Models.Defs
{
	/// <summary>
	/// 身請け料金の定義
	/// </summary>
	[StaticSerializable]
	public class BuyoutRateDef : Def<BuyoutRateDef>, IStaticSerializable
	{
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

		/// <summary>
		/// 金額倍率
		/// </summary>
		[SerializableField("priceRate")]
		protected List<CurveKeyframeModel> m_priceRate;
		/// <summary>
		/// 解放率倍率
		/// </summary>
		[SerializableField("successRate")]
		protected List<CurveKeyframeModel> m_successRate;

		/// <summary>
		/// 金額倍率
		/// </summary>
		public List<CurveKeyframeModel> priceRate => this.m_priceRate;
		/// <summary>
		/// 解放率倍率
		/// </summary>
		public List<CurveKeyframeModel> successRate => this.m_successRate;

		/// <summary>
		/// 解放金額の倍率計算用カーブ
		/// </summary>
		protected AnimationCurve m_priceCurve;
		/// <summary>
		/// 解放率の倍率計算用カーブ
		/// </summary>
		protected AnimationCurve m_successCurve;

		/// <summary>
		/// 解放金額の倍率計算用カーブ
		/// </summary>
		protected AnimationCurve priceCurve
		{
			get
			{
				// The curve is built only once, so changes to the keyframe list after the first
				// evaluation have no effect.
				if (this.m_priceCurve == null)
				{
					this.m_priceCurve = this.CreateCurve(this.m_priceRate);
				}
				return this.m_priceCurve;
			}
		}

		/// <summary>
		/// 解放率の倍率計算用カーブ
		/// </summary>
		protected AnimationCurve successCurve
		{
			get
			{
				if (this.m_successCurve == null)
				{
					this.m_successCurve = this.CreateCurve(this.m_successRate);
				}
				return this.m_successCurve;
			}
		}

		/// <summary>
		/// 建物価値から解放金額の倍率を計算
		/// </summary>
		/// <param name="buildingValue">建物価値</param>
		/// <returns>解放金額の倍率</returns>
		public float GetPriceRateWithBuildingValue(float buildingValue)
		{
			return this.priceCurve.Evaluate(buildingValue);
		}

		/// <summary>
		/// 解放率から解放率の倍率を計算
		/// </summary>
		/// <param name="successRate">解放率</param>
		/// <returns>解放率の倍率</returns>
		public float GetPriceRateWithSuccessRate(float successRate)
		{
			return this.successCurve.Evaluate(successRate);
		}

		/// <summary>
		/// 解放金額の倍率から解放率を計算
		/// </summary>
		/// <param name="priceRate">解放金額の倍率</param>
		/// <returns>解放率</returns>
		public float GetSuccessRateWithPriceRate(float priceRate)
		{
			// Starting with min at 1 and max at 0 lets the first key's time replace both. If every
			// key time is above 1, min stays 1.
			float min = 1.0f;		// 解放率の最小値
			float max = 0.0f;		// 解放率の最大値
			foreach(var successRate in this.successRate)
			{
				if(successRate.time < min)
				{
					min = successRate.time;
				}
				if(successRate.time > max)
				{
					max = successRate.time;
				}
			}
			// 二分探索で解放金額の倍率から解放率を計算する
			const int LOOP_COUNT = 10;	// カーブは直線部分がないので、適当な回数でループを抜ける
			// The search assumes the curve rises with the success rate. When the value is above
			// the target the upper half is dropped, otherwise the lower half. With keys at 0 and 1
			// it starts at 0.5, and if curve(0.5) exceeds priceRate the next guess is 0.25. After
			// ten halvings the range is 1/1024 of its first width.
			float successRateResult = (min + max) * 0.5f;
			for (int i = 0; i < LOOP_COUNT; i++)
			{
				float value = this.successCurve.Evaluate(successRateResult);
				if (value > priceRate)
				{
					max = successRateResult;
					successRateResult = (min + successRateResult) * 0.5f;
				}
				else
				{
					min = successRateResult;
					successRateResult = (max + successRateResult) * 0.5f;
				}
			}
			// Returns the last midpoint without evaluating it again.
			return successRateResult;
		}

		/// <summary>
		/// キーフレーム定義からカーブを作成する
		/// </summary>
		/// <param name="rates">キーフレーム定義</param>
		/// <returns>作成したカーブ</returns>
		private AnimationCurve CreateCurve(List<CurveKeyframeModel> rates)
		{
			AnimationCurve ret = new AnimationCurve();
			// Keys are added in list order; Unity's AddKey places each one by its time.
			foreach (var e in rates)
			{
				ret.AddKey(e.CreateKeyframe());
			}
			return ret;
		}
	}

	/// <summary>
	/// AnimationCurveの作成用データ
	/// </summary>
	public class CurveKeyframeModel : IObjSerializable, IObjDeserializable
	{
		/// <summary>
		/// 時間
		/// </summary>
		public float time { get; private set; }
		/// <summary>
		/// 値
		/// </summary>
		public float value { get; private set; }
		/// <summary>
		/// 接線（Left）
		/// </summary>
		public float inTangent { get; private set; }
		/// <summary>
		/// 接線（Right）
		/// </summary>
		public float outTangent { get; private set; }
		public int tangentMode { get; private set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CurveKeyframeModel()
		{}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="time">時間</param>
		/// <param name="value">値</param>
		/// <param name="inTangent">接線（Left）</param>
		/// <param name="outTangent">接線（Right）</param>
		public CurveKeyframeModel(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="f">コピー元</param>
		public CurveKeyframeModel(Keyframe f)
			: this(f.time, f.value, f.inTangent, f.outTangent)
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="rate">コピー元</param>
		public CurveKeyframeModel(CurveKeyframeModel rate)
			: this(rate.time, rate.value, rate.inTangent, rate.outTangent)
		{
		}
		/// <summary>
		/// Keyframeの生成
		/// </summary>
		/// <returns>Keyframe</returns>
		public Keyframe CreateKeyframe()
		{
			// Only the time, the value and the two tangents reach the Unity keyframe.
			return new Keyframe(this.time, this.value, this.inTangent, this.outTangent);
		}

		object IObjSerializable.Serialize(SerializationContext ctx)
		{
			// Writes the order time, value, inTangent, outTangent, which Deserialize reads back by
			// index.
			List<float> list = new List<float>();
			list.Add(this.time);
			list.Add(this.value);
			list.Add(this.inTangent);
			list.Add(this.outTangent);
			return ObjSerializer.Serialize(list, ctx);
		}

		void IObjDeserializable.Deserialize(SerializationContext ctx, IDeserializationRoot o)
		{
			// Input that is not a list leaves every property at zero. A list with fewer than four
			// items makes the list indexer throw.
			if(o.isList){
				List<float> list = ObjSerializer.Deserialize<List<float>>(o, ctx);
				this.time = list[0];
				this.value = list[1];
				this.inTangent = list[2];
				this.outTangent = list[3];
			}
		}
	}
}
