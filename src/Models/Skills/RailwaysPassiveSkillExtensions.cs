/*
 * Extension methods that find railway skills in a sequence of building passive skills by runtime
 * type. The Has methods test presence with Any. The Get methods take the first match with
 * FirstOrDefault and cast it with as, returning null when nothing matches. Subclasses of either
 * railway skill type also match.
 */
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;
using President.Models.Skills;

namespace President.Models.Skills {
  public static class RailwaysPassiveSkillExtensions {
    public static bool HasStationSkill(this IEnumerable<BuildingPassiveSkill> model) {
      return model.Any((x) => x is RailwayStationPassiveSkill);
    }

    public static RailwayStationPassiveSkill GetStationSkill(this IEnumerable<BuildingPassiveSkill> model) {
      // With several station skills, only the first in enumeration order is returned, and calling
      // Has then Get enumerates the sequence twice.
      return model.FirstOrDefault((x) => x is RailwayStationPassiveSkill) as RailwayStationPassiveSkill;
    }

    public static bool HasRailSkill(this IEnumerable<BuildingPassiveSkill> model) {
      return model.Any((x) => x is RailwayRailPassiveSkill);
    }

    public static RailwayRailPassiveSkill GetRailSkill(this IEnumerable<BuildingPassiveSkill> model) {
      return model.FirstOrDefault((x) => x is RailwayRailPassiveSkill) as RailwayRailPassiveSkill;
    }
  }
} // namespace President.Models.Skills
