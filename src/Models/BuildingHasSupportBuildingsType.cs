/*
 * Checks whether a building has enough supporting buildings whose definition's type id appears in
 * a configured list of building types. After Deserialize fills the type list and required count,
 * OnDeserialize turns the list into a hash set of ids. GetCurrentValue and IsEffected rely on that
 * set. The result is reported as 0 or 1 against a fixed target of 1, and GetDescription formats
 * that target into a localized message.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using President.Models.Defs;
namespace President.Models {
[StaticSerializable][SubClass(ConditionType.HAS_SUPPORT_BUILDINGS_TYPE)]
public class BuildingHasSupportBuildingsType : TargetBuildingCondtion , IStaticSerializable , IDeserializationHandler {
  [SerializableField("buildingTypes")] protected List<Def<BuildingTypeDef>.Ref> m_buildingTypes;
  private HashSet<int> m_buildingTypeIdsSet;
  [SerializableField("count")] protected int m_requireCount = 1;
  /// <summary>
  /// Must run after the type list is filled. Until then m_buildingTypeIdsSet is null and the checks
  /// that read it cannot work.
  /// </summary>
  void IDeserializationHandler. OnDeserialize() {
    this.m_buildingTypeIdsSet = new HashSet<int>(this.m_buildingTypes.Select<Def<BuildingTypeDef>.Ref, int>(x => x.id));
  }
  private static DicKey __m_buildingTypes = new DicKey("buildingTypes");
  private static DicKey __m_requireCount = new DicKey("count");
  private static DicKey __id = new DicKey("id");
  private static DicKey __m_value = new DicKey("value");
  private static DicKey __incrementable = new DicKey("incrementable");
  private static DicKey __description = new DicKey("desc");
  private static DicKey __progress = new DicKey("prog");
  /// <summary>
  /// Required keys (buildingTypes, count) are read with Push, while the inherited fields are read
  /// with TryPush and stay unchanged when missing. Every push is followed by a Pop so later keys
  /// are looked up at this object's level.
  /// </summary>
  void IStaticSerializable. Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
    IDeserializationRoot field = null;
    field = dic.Push(__m_buildingTypes);
    if (field.isNull) {
      this.m_buildingTypes = null;
    } else {
      int count = field.listCount;
      this.m_buildingTypes = new List<Def<BuildingTypeDef>.Ref>(count);
      for (int i = 0; i < count; ++i) {
        field.Push(i);
        // Null entries are kept as null references rather than skipped, so indices match the
        // source list.
        Def<BuildingTypeDef>.Ref ____item = (field != null && !field.isNull) ? new Def<BuildingTypeDef>.Ref(new XorInt(Convert.ToInt32(field.intValue), ctx)) : null;
        field.Pop();
        this.m_buildingTypes.Add(____item);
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
      // A plain string is taken as is. Other encodings fall back to the generic serializer and are
      // cast to string.
      this.description = (field.isString) ? field.stringValue : (string) ObjSerializer.DeserializeImpl(ctx, typeof(string), field);
      dic.Pop();
    }
    if (dic.TryPush(__progress)) {
      field = dic;
      this.progress = (field.isString) ? field.stringValue : (string) ObjSerializer.DeserializeImpl(ctx, typeof(string), field);
      dic.Pop();
    }
  }
  public List<Def<BuildingTypeDef>.Ref> buildingTypes {
    get {
      return m_buildingTypes;
    }
  }
  public int requireCount {
    get {
      return m_requireCount;
    }
  }
  public HashSet<int> buildingTypeIdsSet {
    get {
      return m_buildingTypeIdsSet;
    }
  }
  public override string GetDescription() {
    return string.Format(GameString.GetString(Message.Common_msg.MISSION_TRIGGER_PEOPLE), GetTargetValue());
  }
  public override long GetTargetValue() {
    return 1L;
  }
  /// <summary>
  /// Matches on supporting.def.typeId rather than the def id. A supporter counts only if its type
  /// is listed, its hash differs from the model's, and it is available. The loop exits with 1 once
  /// requireCount is reached. For example, requireCount 3 with only two qualifying supporters
  /// returns 0 after the loop.
  /// </summary>
  public override long GetCurrentValue(BuildingModel model) {
    int count = 0;
    foreach (BuildingModel supporting in model.supportings) {
      int typeId = supporting.def.typeId;
      if (m_buildingTypeIdsSet.Contains(typeId) && supporting.hash != model.hash && supporting.available)
        ++count;
      if (count >= requireCount)
        return 1L;
    }
    return 0L;
  }
  /// <summary>
  /// Unlike GetCurrentValue, this does not check availability or compare hashes. It checks only
  /// supporter membership and the type id.
  /// </summary>
  public override bool IsEffected(BuildingModel self, BuildingModel target) {
    return self.supportings.Contains(target) && this.buildingTypeIdsSet.Contains(target.def.typeId);
  }
}
}
