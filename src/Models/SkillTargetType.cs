/*
 * Skill targets, with NONE at 0 and BUILDING at 1 as the only members.
 */
using UnityEngine;

namespace President.Models
{
    public enum SkillTargetType {
		NONE=0,
		BUILDING=1,
	}
}
