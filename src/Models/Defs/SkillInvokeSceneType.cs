/*
 * NOT_IMPL is 0, and ALL, SINGLE and MULTI are fixed at 1, 2 and 3.
 */
using UnityEngine;

namespace President.Models.Defs
{
    public enum SkillInvokeSceneType {
		NOT_IMPL=0,
		ALL=1,
		SINGLE=2,
		MULTI=3,
	}
}
