/*
 * Describes a passive skill by its type and three translated description templates: one for an
 * unconditional effect on self, and one each for conditional effects on self and on others.
 * GetDescription picks a template from two flags and fills it with string.Format.
 */
namespace President.Models.Defs
{
	/// <summary>
	/// スキルの定義
	/// </summary>
	[StaticSerializable]
	public class PassiveSkillDef : Def<PassiveSkillDef>
	{
		/// <summary>
		/// スキルタイプ
		/// </summary>
		[SerializableField("identifier", desc: "スキルタイプ")]
		protected PassiveSkillType m_identifier;

		/// <summary>
		/// 条件なし自分へのパッシブスキルの説明
		/// </summary>
		[SerializableField("nonTriggerDescription", desc: "条件なし自分へのパッシブスキルの説明")]
		[TemporaryOptional]
		protected TranslateModel m_noneCondtionTargetSelfDescription;

		/// <summary>
		/// 条件あり自分へのパッシブスキルの説明
		/// </summary>
		[SerializableField("selfDescription", desc: "条件あり自分へのパッシブスキルの説明")]
		[TemporaryOptional]
		protected TranslateModel m_targetSelfDescription;

		/// <summary>
		/// 条件あり他人へのパッシブスキルの説明
		/// </summary>
		[SerializableField("otherDescription", desc: "条件あり他人へのパッシブスキルの説明")]
		[TemporaryOptional]
		protected TranslateModel m_targetOtherDescription;

		/// <summary>
		/// <see cref="President.Models.Defs.PassiveSkillDef.m_identifier"/> のプロパティ
		/// </summary>
		public PassiveSkillType identifier
		{
			get { return this.m_identifier; }
		}

		/// <summary>
		/// <see cref="President.Models.Defs.PassiveSkillDef.m_noneCondtionTargetSelfDescription"/> のプロパティ
		/// </summary>
		public string noneCondtionTargetSelfDescription
		{
			// Each description getter relies on TranslateModel converting to string.
			get { return this.m_noneCondtionTargetSelfDescription; }
		}

		/// <summary>
		/// <see cref="President.Models.Defs.PassiveSkillDef.m_targetSelfDescription"/> のプロパティ
		/// </summary>
		public string targetSelfDescription
		{
			get { return this.m_targetSelfDescription; }
		}

		/// <summary>
		/// <see cref="President.Models.Defs.PassiveSkillDef.m_targetOtherDescription"/> のプロパティ
		/// </summary>
		public string targetOtherDescription
		{
			get { return this.m_targetOtherDescription; }
		}

		/// <summary>
		/// 指定条件での説明を取得する
		/// </summary>
		public string GetDescription ( object[] param, bool hasConditon , bool isSelf) {

			// Choice by (hasConditon, isSelf): (true, true) gives the self template, (true, false)
			// the other template, (false, true) the no-condition self template, and (false, false)
			// falls back to the other template.
			if (hasConditon) {
				if (isSelf) {
					return string.Format(this.targetSelfDescription, param) ;
				}

				return string.Format(this.targetOtherDescription, param);
			}

			//合致するのはnonConditonSelfだけ
			if (isSelf) {
				// Entries of param fill {0}, {1} and so on in order. A template that references
				// more entries than are given throws FormatException.
				return string.Format(this.noneCondtionTargetSelfDescription, param);
			}
			
			//他者が条件を持つパッシブはないはず...
			return string.Format(this.targetOtherDescription, param);
		}
	}
}
