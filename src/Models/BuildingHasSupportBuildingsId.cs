/*
 * Checks whether a building is backed by enough supporting buildings whose definition id is in a
 * configured list. Deserialize reads the id list and the required count from a keyed reader.
 * OnDeserialize then copies the ids into a hash set. GetCurrentValue and IsEffected consult only
 * that set, so it must be built after the list is loaded. The condition is binary: the target
 * value is 1 and the current value is 0 or 1.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using President.Models.Defs;
namespace President.Models {
[SubClass(ConditionType.HAS_SUPPORT_BUILDINGS_ID)][StaticSerializable]
public class BuildingHasSupportBuildingsId : TargetBuildingCondtion , IStaticSerializable , IDeserializationHandler {
  [SerializableField("buildingIds")] protected List<Def<BuildingDef>.Ref> m_buildingIds;
  private HashSet<int> m_buildingIdsSet;
  [SerializableField("count")] protected int m_requireCount = 1;
  /// <summary>
  /// Builds the lookup set from the loaded list. Until this runs, m_buildingIdsSet is null and
  /// GetCurrentValue and IsEffected cannot use it.
  /// </summary>
  void IDeserializationHandler. OnDeserialize() {
    this.m_buildingIdsSet = new HashSet<int>(this.m_buildingIds.Select<Def<BuildingDef>.Ref, int>(x => x.id));
  }
  private static DicKey __m_buildingIds = new DicKey("buildingIds");
  private static DicKey __m_requireCount = new DicKey("count");
  private static DicKey __id = new DicKey("id");
  private static DicKey __m_value = new DicKey("value");
  private static DicKey __incrementable = new DicKey("incrementable");
  private static DicKey __description = new DicKey("desc");
  private static DicKey __progress = new DicKey("prog");
  /// <summary>
  /// The id list and count are read with Push, so they are expected in the data. The inherited
  /// fields after them use TryPush and keep their existing values when their key is absent. Each
  /// push is matched by a Pop so the reader returns to this object's level before the next key.
  /// </summary>
  void IStaticSerializable. Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
    IDeserializationRoot field = null;
    field = dic.Push(__m_buildingIds);
    if (field.isNull) {
      this.m_buildingIds = null;
    } else {
      int count = field.listCount;
      this.m_buildingIds = new List<Def<BuildingDef>.Ref>(count);
      for (int i = 0; i < count; ++i) {
        field.Push(i);
        // A null list entry is stored as a null reference, so the list keeps the same length and
        // order as the source.
        Def<BuildingDef>.Ref ____item = (field != null && !field.isNull) ? new Def<BuildingDef>.Ref(new XorInt(Convert.ToInt32(field.intValue), ctx)) : null;
        field.Pop();
        this.m_buildingIds.Add(____item);
      }
    }
    dic.Pop();
    field = dic.Push(__m_requireCount);
    this.m_requireCount = field.intValue;
    dic.Pop();
    if (dic.TryPush(__id)) {
      field = dic;
      this.id = field.intValue;
      dic.Pop();
    }
    if (dic.TryPush(__m_value)) {
      field = dic;
      this.m_value = (XorLong) ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), field);
      dic.Pop();
    }
    if (dic.TryPush(__incrementable)) {
      field = dic;
      this.incrementable = field.boolValue;
      dic.Pop();
    }
    if (dic.TryPush(__description)) {
      field = dic;
      // A plain string is taken as is. Any other encoding goes through the generic serializer and
      // is cast to string.
      this.description = (field.isString) ? field.stringValue : (string) ObjSerializer.DeserializeImpl(ctx, typeof(string), field);
      dic.Pop();
    }
    if (dic.TryPush(__progress)) {
      field = dic;
      this.progress = (field.isString) ? field.stringValue : (string) ObjSerializer.DeserializeImpl(ctx, typeof(string), field);
      dic.Pop();
    }
  }
  public List<Def<BuildingDef>.Ref> buildingIds {
    get {
      return m_buildingIds;
    }
  }
  public int requireCount {
    get {
      return m_requireCount;
    }
  }
  public HashSet<int> buildingIdsSet {
    get {
      return m_buildingIdsSet;
    }
  }
  public override string GetDescription() {
    return string.Format(GameString.GetString(Message.Common_msg.MISSION_TRIGGER_PEOPLE), GetTargetValue());
  }
  public override long GetTargetValue() {
    return 1L;
  }
  /// <summary>
  /// Counts supporters whose def id is in the set, whose hash differs from the model's, and that
  /// are available. It returns 1 as soon as the count reaches requireCount. Example: with
  /// requireCount 2 and supporters matching, not matching, matching, it returns 1 on the third. An
  /// empty supporting list always gives 0.
  /// </summary>
  public override long GetCurrentValue(BuildingModel model) {
    int count = 0;
    foreach (BuildingModel supporting in model.supportings) {
      int defId = supporting.defId;
      if (m_buildingIdsSet.Contains(defId) && supporting.hash != model.hash && supporting.available)
        ++count;
      if (count >= requireCount)
        return 1L;
    }
    return 0L;
  }
  /// <summary>
  /// Looser than GetCurrentValue: it checks only that target is among self's supporters and that
  /// its def id is in the set, not availability or hash.
  /// </summary>
  public override bool IsEffected(BuildingModel self, BuildingModel target) {
    return self.supportings.Contains(target) && this.buildingIdsSet.Contains(target.defId);
  }
}
}
