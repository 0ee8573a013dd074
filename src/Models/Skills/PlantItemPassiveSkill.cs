/*
 * Declares a building passive skill that holds its own serialized SkillParam and exposes an
 * inherited description.
 */
using UnityEngine;
using UnityEngine.UI;
using MessagePack;
using President.Models.Defs;

namespace President.Models.Skills
{
	[SubClass(PassiveSkillType.PLANT_ITEM)]
	[StaticSerializable]
	public class PlantItemPassiveSkill : BuildingPassiveSkill, IHasDescriptionAttribute
	{
		[SerializableField("skillParam", "パッシブスキルパラメーター")]
		protected SkillParam m_skillParam;
		public override SkillParam skillParam{get{return m_skillParam;}}

		public string description
		{
			// m_description is not declared in this class, and its value is cast to string here.
			get{return (string)m_description;}
		}
	}
}
