namespace President.Models.Defs
{
	/// <summary>
	/// アクティブスキルの定義
	/// The text of an active skill and the staff member who performs it. The skill's own
	/// parameters live in BuildingActiveSkill; it refers to this row for display.
	/// </summary>
	[Describe("アクティブスキルの定義")]
	public class ActiveSkillDef : Def<ActiveSkillDef>
	{
		/// <summary>
		/// スキルの種類
		/// </summary>
		[SerializableField("identifier", "スキルの種類")]
		protected SkillType m_identifier;

		/// <summary>
		/// スキルを発動するスタッフ
		/// </summary>
		[SerializableField("staffId", "スキルを発動するスタッフ")]
		protected Def<StaffDef>.Ref m_staff;

		/// <summary>
		/// スキルの説明 (a format string the skill fills with its parameters)
		/// </summary>
		[SerializableField("description", "スキルの説明")]
		protected TranslateModel m_description;

		public SkillType identifier
		{
			get { return m_identifier; }
		}

		public StaffDef staff
		{
			get { return m_staff == null ? null : m_staff.Value; }
		}

		public string description
		{
			get { return m_description; }
		}
	}
}
