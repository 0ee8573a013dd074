using UnityEngine;
using President.Models.Defs;
using President;
using President.Models;

namespace President.Models.Skills
{
	/// <summary>
	/// 影響エリアの居住数を減少させるパッシブスキル。
	/// </summary>
	[SubClass(PassiveSkillType.IMPACTAREA_PEOPLE_COUNT_DOWN)]
	[StaticSerializable]
	public class ImpactareaPeopleCountDownPassiveSkill : ImpactareaPeoplePassiveSkill
	{
		
	}
}
