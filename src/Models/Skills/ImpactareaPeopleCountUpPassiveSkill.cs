using UnityEngine;
using President.Models.Defs;
using President;
using President.Models;

namespace President.Models.Skills
{
	/// <summary>
	/// 影響エリアの居住数を上昇させるパッシブスキル。
	/// </summary>
	[SubClass(PassiveSkillType.IMPACTAREA_PEOPLE_COUNT_UP)]
	[StaticSerializable]
	public class ImpactareaPeopleCountUpPassiveSkill : ImpactareaPeoplePassiveSkill
	{
		
	}
}
