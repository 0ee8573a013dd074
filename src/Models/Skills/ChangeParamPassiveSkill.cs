/*
 * Passive building skill whose rate and value come from a default-constructed T, which computes
 * both from the serialized skill parameter.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills
{
	public class ChangeParamPassiveSkill<T> : BuildingPassiveSkill, IChangeParamPassiveSkill where T: struct, IParamType
	{
		[SerializableField ("skillParam", "パッシブスキルパラメーター")]
		protected BuildingPassiveSkill.SkillParam m_skillParam;

		public override SkillParam skillParam { get { return m_skillParam; } }

		
		public int GetRate (BuildingModel self)
		{
			// T is a struct, so each call builds a fresh instance and keeps nothing between calls.
			var t = new T ();
			return t.GetRate (skillParam);
		}


		public int GetValue (BuildingModel self)
		{
			var t = new T ();
			return t.GetValue (skillParam);
		}
	}
}
