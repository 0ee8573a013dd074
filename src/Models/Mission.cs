/*
 * Builds and tracks progress toward mission conditions. The extension method picks a progress
 * subclass from the condition's runtime type and falls back to the base
 * MissionConditionProgressModel. Each subclass is registered for deserialization under its own
 * progress type and fills its fields through ObjSerializer. The subclasses count progress
 * differently: random level-up counts upgrades of one chosen building, PvP join counts distinct
 * area ids, and people-in-the-area checks the area's population when value is read.
 */
using System;
using System.Collections.Generic;
using President;
using System.Linq;
using President.Models;
using President.Models.Defs;
using ModelDict = System.Collections.Generic.Dictionary<string, object>;
using ModelList = System.Collections.Generic.List<object>;

namespace President.Models {
// Condition extensions {
internal static class ConditionExtensions {
    /// <summary>
    /// Type checks run in order and the first match wins; any other condition gets the base model.
    /// Only the random level-up model receives the session.
    /// </summary>
    public static MissionConditionProgressModel CreateProgress(this Condition cond, Session session) {
        var randomLvup = cond as RandomLevelUpCondition;
        if (randomLvup != null) {
            return new MissionRandomLevelupConditionProgressModel(cond, session);
        }
        if (cond is PvpJoinCountCondition) {
            return new PvpJoinCountProgress(cond);
        }

        if (cond is PeopleInTheAreaCondition) {
            return new PeopleInTheAreaProgress(cond);
        }


        return new MissionConditionProgressModel(cond);
    }
}
// }

// PeopleInTheAreaProgress {
[StaticSerializable, SubClass(ConditionProgressType.PEOPLE_IN_THE_AREA_PROGRESS)]
public class PeopleInTheAreaProgress : MissionConditionProgressModel, IStaticSerializable {
    void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
        ObjSerializer.DeserializeFields(ctx, this, dic);
    }

    /// <summary>
    /// Area and people target are copied from the condition at creation and serialized, so the
    /// target survives a reload without the condition.
    /// </summary>
    [SerializableField("area")]
    protected XorInt m_area;
    [SerializableField("people")]
    protected XorLong m_people;

    public PeopleInTheAreaProgress() { }
    public PeopleInTheAreaProgress(Condition src) : base(src) {
        var peopleInTheAreaCondition = src as PeopleInTheAreaCondition;
        if (peopleInTheAreaCondition != null) {
            m_area = peopleInTheAreaCondition.area;
            m_people = peopleInTheAreaCondition.people;
        }
    }

    public int area { get { return m_area; } }
    public long people { get { return m_people; } }

    /// <summary>
    /// While value is still zero, each read looks up the area in the current session. Once its
    /// people reach the target, value becomes 1 and is never rechecked. Every mission is then
    /// updated once per people-in-the-area complete condition it has, so a mission with two such
    /// conditions is updated twice.
    /// </summary>
    public override long value {
        get {
            if ((long)m_value == 0) {
                var a = Session.current.areas.GetByAreaId(area);
                if (a != null && a.people >= people) {
                    m_value += 1;
                    foreach (var mission in Session.current.user.missions) {
                        foreach (var cond in mission.def.completeConditions.Where(x => x is PeopleInTheAreaCondition)) {
                            Session.current.user.UpdateMission(mission);
                        }
                    }
                }

            }
            return m_value;
        }
    }

}
// }


// DefaultProgressModel {
[StaticSerializable, SubClass(ConditionProgressType.DEFALUT_PROGRESS)]
public class DefaultProgressModel : MissionConditionProgressModel, IStaticSerializable {
    void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
        ObjSerializer.DeserializeFields(ctx, this, dic);
    }

}
// }

// MissionRandomLevelupConditionProgressModel {
[StaticSerializable, SubClass(ConditionProgressType.RANDOM_LEVELUP_PROGRESS)]
public class MissionRandomLevelupConditionProgressModel : MissionConditionProgressModel, IStaticSerializable {
    void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
        ObjSerializer.DeserializeFields(ctx, this, dic);
    }

    [SerializableField("buildingParamId")]
    public int buildingParamId;

    public MissionRandomLevelupConditionProgressModel() { }
    /// <summary>
    /// Only the id is taken from src. With no session, or no completed, non-promoting building that
    /// has a next level, buildingParamId stays 0, which Counting treats as matching any building.
    /// </summary>
    public MissionRandomLevelupConditionProgressModel(Condition src, Session session) {
        id = src.id;
        if (session == null) {
            return;
        }

        var us = session.user;
        // The user's building list is looked up with the user object itself as the key.
        var buildings = session.user.buildings.userBuildings[us];
        var targets = buildings.Where(b => b.completed && !b.isPromoting).Where(b => b.buildingParam.GetNext() != null).ToList();
        if (targets.Count() == 0) {
            return;
        }

        buildingParamId = targets.Choose().buildingParam.id;
    }

    /// <summary>
    /// A level-up counts when both parameter ids resolve to the same building, so different levels
    /// of one building match each other. If either id is unknown, the level-up still counts.
    /// </summary>
    public override void Counting(int paramId) {
        if (this.buildingParamId == 0) {
            // 施設IDが設定されていない場合は、全施設のレベルアップを対象にする。
            value += 1;
            return;
        }

        var bparam = Def<BuildingParameterDef>.SafeGet(paramId);
        var bparam2 = Def<BuildingParameterDef>.SafeGet(buildingParamId);
        if (bparam == null || bparam2 == null || bparam.building.id == bparam2.building.id) {
            value += 1;
        }
    }
}
// }
// PvpJoinCountProgress {
[StaticSerializable, SubClass(ConditionProgressType.PVP_JOIN_COUNT_PROGRESS)]
public class PvpJoinCountProgress : MissionConditionProgressModel, IStaticSerializable {
    void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
        ObjSerializer.DeserializeFields(ctx, this, dic);
    }

    [SerializableField("joinedMultiAreaIds")]
    List<int> m_joinedMultiAreaIds = new List<int>();

    public PvpJoinCountProgress() { }
    public PvpJoinCountProgress(Condition src)
        : base(src)
    {
    }


    /// <summary>
    /// Each area id is counted once: joining area 5 twice and then area 7 gives value 2. The id
    /// list is serialized, so repeated joins are still ignored after a reload.
    /// </summary>
    public override void Counting(int addParam) {

        if (m_joinedMultiAreaIds.Contains (addParam)) {
            return;
        } else {
            value += 1;
            m_joinedMultiAreaIds.Add(addParam);
        }

    }

}


// }
}
