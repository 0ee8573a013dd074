/*
 * Abstract base for building active skills whose parameter block is the plain SkillParam, read
 * from the skillParam key.
 */
using President.Models.Actions;
using President.Models.Defs;

namespace President.Models.Skills
{
	using President.Models;


	public abstract class DefalutBuildingActiveSkill : BuildingActiveSkill
	{
		[SerializableField("skillParam", "アクティブスキルパラメーター")]
		protected SkillParam m_skillParam;

		public SkillParam skillParam
		{
			get
			{
				return m_skillParam;
			}
		}
	}
}
