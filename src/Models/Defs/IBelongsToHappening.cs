/*
 * Contract exposing the HappeningDef that an implementer belongs to, read-only.
 */
using UnityEngine;

namespace President.Models.Defs
{
	public interface IBelongsToHappening
    {
        HappeningDef happeningDef { get; }
    }
}
