/*
 * Fills twenty slots of the shared typeTable, keys 1040 through 1059, each with a ClassInfo that
 * pairs a Type with two factories: one builds a new instance of that type, and one builds a List
 * of it from an argument x. A lookup by numeric key can then create an object or a typed list
 * without naming the type at the call site. The method only writes entries and returns nothing, so
 * these keys are filled only after it has run.
 */
using System.Collections.Generic;

namespace President
{
  public partial class StaticObjSerializer
  {
    /// <summary>
    /// The method is static and takes no parameters, so it reads no instance state; the state it
    /// writes here is typeTable, which other members of the partial class share.
    /// </summary>
    static void RegisterTypeTable52()
    {
        // Each entry is a fresh ClassInfo built with an object initializer. Its constructor calls
        // the type's parameterless constructor directly, with no reflection at run time, so each
        // listed type needs such a constructor accessible from here.
        typeTable[1040] = new ClassInfo{constructor = ()=>{return new President.Tutorial.Defs.SpotlightOnMobInstruction();}, listConstructor = (x)=>{return new List<President.Tutorial.Defs.SpotlightOnMobInstruction>(x);}, type = typeof(President.Tutorial.Defs.SpotlightOnMobInstruction)};
        // listConstructor passes x straight to the List constructor, so x must match one of its
        // overloads. The result is the concrete list for this key's type, for example a List of
        // ScheduleSelectStoreBuildingItemInstruction for key 1041.
        typeTable[1041] = new ClassInfo{constructor = ()=>{return new President.Tutorial.Defs.ScheduleSelectStoreBuildingItemInstruction();}, listConstructor = (x)=>{return new List<President.Tutorial.Defs.ScheduleSelectStoreBuildingItemInstruction>(x);}, type = typeof(President.Tutorial.Defs.ScheduleSelectStoreBuildingItemInstruction)};
        typeTable[1042] = new ClassInfo{constructor = ()=>{return new President.Tutorial.Defs.ScheduleSelectStoreGachaItemInstruction();}, listConstructor = (x)=>{return new List<President.Tutorial.Defs.ScheduleSelectStoreGachaItemInstruction>(x);}, type = typeof(President.Tutorial.Defs.ScheduleSelectStoreGachaItemInstruction)};
        typeTable[1043] = new ClassInfo{constructor = ()=>{return new President.Tutorial.Defs.HighLightStoreInfoInstruction();}, listConstructor = (x)=>{return new List<President.Tutorial.Defs.HighLightStoreInfoInstruction>(x);}, type = typeof(President.Tutorial.Defs.HighLightStoreInfoInstruction)};
        typeTable[1044] = new ClassInfo{constructor = ()=>{return new President.Tutorial.Defs.ChangeStoreCategoryInstruction();}, listConstructor = (x)=>{return new List<President.Tutorial.Defs.ChangeStoreCategoryInstruction>(x);}, type = typeof(President.Tutorial.Defs.ChangeStoreCategoryInstruction)};
        typeTable[1045] = new ClassInfo{constructor = ()=>{return new President.Tutorial.Defs.ScheduleSelectStoreLandItemInstruction();}, listConstructor = (x)=>{return new List<President.Tutorial.Defs.ScheduleSelectStoreLandItemInstruction>(x);}, type = typeof(President.Tutorial.Defs.ScheduleSelectStoreLandItemInstruction)};
        typeTable[1046] = new ClassInfo{constructor = ()=>{return new President.Tutorial.Defs.ScheduleSelectStoreCategoryInstruction();}, listConstructor = (x)=>{return new List<President.Tutorial.Defs.ScheduleSelectStoreCategoryInstruction>(x);}, type = typeof(President.Tutorial.Defs.ScheduleSelectStoreCategoryInstruction)};
        // Keys rise by one per line with no gaps. An indexer assignment replaces whatever is
        // already stored under that key, so if a number is reused here or elsewhere, only the last
        // ClassInfo written for it remains.
        typeTable[1047] = new ClassInfo{constructor = ()=>{return new President.Tutorial.Defs.GoldmineInstruction();}, listConstructor = (x)=>{return new List<President.Tutorial.Defs.GoldmineInstruction>(x);}, type = typeof(President.Tutorial.Defs.GoldmineInstruction)};
        typeTable[1048] = new ClassInfo{constructor = ()=>{return new President.Tutorial.Defs.WaitForCreateGoldmineInstruction();}, listConstructor = (x)=>{return new List<President.Tutorial.Defs.WaitForCreateGoldmineInstruction>(x);}, type = typeof(President.Tutorial.Defs.WaitForCreateGoldmineInstruction)};
        typeTable[1049] = new ClassInfo{constructor = ()=>{return new President.Tutorial.Defs.WaitForDeleteGoldmineInstruction();}, listConstructor = (x)=>{return new List<President.Tutorial.Defs.WaitForDeleteGoldmineInstruction>(x);}, type = typeof(President.Tutorial.Defs.WaitForDeleteGoldmineInstruction)};
        typeTable[1050] = new ClassInfo{constructor = ()=>{return new President.Tutorial.Defs.StartCreateNpcMobInstruction();}, listConstructor = (x)=>{return new List<President.Tutorial.Defs.StartCreateNpcMobInstruction>(x);}, type = typeof(President.Tutorial.Defs.StartCreateNpcMobInstruction)};
        typeTable[1051] = new ClassInfo{constructor = ()=>{return new President.Tutorial.Defs.StopCreateNpcMobInstruction();}, listConstructor = (x)=>{return new List<President.Tutorial.Defs.StopCreateNpcMobInstruction>(x);}, type = typeof(President.Tutorial.Defs.StopCreateNpcMobInstruction)};
        typeTable[1052] = new ClassInfo{constructor = ()=>{return new President.Tutorial.Defs.SpotLightSurpriseInstruction();}, listConstructor = (x)=>{return new List<President.Tutorial.Defs.SpotLightSurpriseInstruction>(x);}, type = typeof(President.Tutorial.Defs.SpotLightSurpriseInstruction)};
        typeTable[1053] = new ClassInfo{constructor = ()=>{return new President.Tutorial.Defs.CheckGoldMineInstrucion();}, listConstructor = (x)=>{return new List<President.Tutorial.Defs.CheckGoldMineInstrucion>(x);}, type = typeof(President.Tutorial.Defs.CheckGoldMineInstrucion)};
        typeTable[1054] = new ClassInfo{constructor = ()=>{return new President.Tutorial.Defs.TimeScaleInstruction();}, listConstructor = (x)=>{return new List<President.Tutorial.Defs.TimeScaleInstruction>(x);}, type = typeof(President.Tutorial.Defs.TimeScaleInstruction)};
        // The type field must name the same class that the two factories build. Nothing here
        // checks that, so an entry whose type and constructor disagree would be accepted silently.
        typeTable[1055] = new ClassInfo{constructor = ()=>{return new President.Tutorial.Defs.TroubleInstructions();}, listConstructor = (x)=>{return new List<President.Tutorial.Defs.TroubleInstructions>(x);}, type = typeof(President.Tutorial.Defs.TroubleInstructions)};
        typeTable[1056] = new ClassInfo{constructor = ()=>{return new President.Tutorial.Defs.WaitAnyInstruction();}, listConstructor = (x)=>{return new List<President.Tutorial.Defs.WaitAnyInstruction>(x);}, type = typeof(President.Tutorial.Defs.WaitAnyInstruction)};
        // Not every registered class ends in Instruction; as WaitForBuildingEvent and
        // WaitForBuildingsEvent show, any class with a parameterless constructor can be listed.
        typeTable[1057] = new ClassInfo{constructor = ()=>{return new President.Tutorial.Defs.WaitForBuildingEvent();}, listConstructor = (x)=>{return new List<President.Tutorial.Defs.WaitForBuildingEvent>(x);}, type = typeof(President.Tutorial.Defs.WaitForBuildingEvent)};
        typeTable[1058] = new ClassInfo{constructor = ()=>{return new President.Tutorial.Defs.WaitForBuildingsEvent();}, listConstructor = (x)=>{return new List<President.Tutorial.Defs.WaitForBuildingsEvent>(x);}, type = typeof(President.Tutorial.Defs.WaitForBuildingsEvent)};
        // Entry 1059 is the last one this method writes; keys from 1060 up are left untouched by
        // it.
        typeTable[1059] = new ClassInfo{constructor = ()=>{return new President.Tutorial.Defs.WaitForBuyBuildingInstruction();}, listConstructor = (x)=>{return new List<President.Tutorial.Defs.WaitForBuyBuildingInstruction>(x);}, type = typeof(President.Tutorial.Defs.WaitForBuyBuildingInstruction)};
    }
  }
}
