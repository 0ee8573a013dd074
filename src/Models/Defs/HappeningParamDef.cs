/*
 * Holds the per-happening parameters loaded by the serializer: duration, maximum HP, move cost and
 * an optional file name. Callers fetch every parameter set for a given happening through the
 * HappeningIndexer.
 */
using System.Collections;
using System.Collections.Generic;
using Message;

namespace President.Models.Defs
{
	[StaticSerializable]
	public class HappeningParamDef : Def<HappeningParamDef>, IBelongsToHappening
	{
		[SerializableField("happeningId", "HappeningDef")]
		protected Def<HappeningDef>.Ref m_happeeningDef;
		[SerializableField("duration", "ハプニングの発生期間(実際はこの値に建物のマス数を掛けて使う)")]
		protected ScalableTimeSpan m_duration;
		[SerializableField("hitPoint", "最大HP")]
		protected XorInt m_hp;
		[SerializableField("moveCost", "移動速度")]
		protected ScalableTimeSpan m_moveCost;
		[SerializableField("fileName", "生成ファイル名(怪獣用?)"), Optional]
		protected TranslateModel m_fileName;

		/// <summary>
		/// HappeningIndexer keys on this property, so a reference that yields null files the def
		/// under id 0.
		/// </summary>
		public HappeningDef happeningDef { get { return m_happeeningDef.Value; } }
		public ScalableTimeSpan duration { get { return m_duration; } }
		public int hp { get { return (int)m_hp; } }
		public ScalableTimeSpan moveCost { get { return m_moveCost; } }
		public string fileName { get { return (string)m_fileName; } }

		public static IEnumerable<HappeningParamDef> Get(HappeningDef happening)
		{
			// Returns a lazy sequence, cast as it is read.
			return Indexer<HappeningIndexer>().Get<HappeningParamDef>(happening);
		}
	}
}
