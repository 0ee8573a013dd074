/*
 * Registers forty entries in the shared typeTable, mapping each integer id from 1000 through 1039
 * to a ClassInfo for one type in President.Tutorial.Defs. Each ClassInfo holds three things: a
 * parameterless factory, a factory that builds a typed List from an argument x, and the Type
 * itself. With these, an instance or a list for an id can be made by calling a delegate rather
 * than by working from the Type. RegisterTypeTable50 fills ids 1000 to 1019 and
 * RegisterTypeTable51 fills ids 1020 to 1039, so together they cover one contiguous block with no
 * gaps. Both write by index, so running either again overwrites the same entries with equal ones
 * instead of adding more.
 */
using President.Tutorial.Defs;
using System.Collections.Generic;

namespace President
{
    public partial class StaticObjSerializer
    {
        /// <summary>
        /// Fills ids 1000 through 1019, twenty entries with one type per id. Nothing here reads
        /// typeTable, so the order of the assignments does not matter, but the pairing of id and
        /// type does. Any data or code that refers to a type by its id depends on that pairing, so
        /// moving a type to another id changes which class that id yields.
        /// </summary>
        static void RegisterTypeTable50()
        {
            // Each entry follows one pattern. The constructor delegate runs new on every call, so
            // it returns a fresh instance each time. The listConstructor delegate passes its
            // argument x straight to the List<T> constructor, and type holds the matching typeof.
            // For id 1000, constructor() yields a new PromoteInstruction and listConstructor(x)
            // yields a List<PromoteInstruction> built from x.
            typeTable[1000] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.PromoteInstruction(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.PromoteInstruction>(x), 
                type = typeof(President.Tutorial.Defs.PromoteInstruction) 
            };
            typeTable[1001] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.LockPromotionInstruction(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.LockPromotionInstruction>(x), 
                type = typeof(President.Tutorial.Defs.LockPromotionInstruction) 
            };
            typeTable[1002] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.UnlockPromotionInstruction(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.UnlockPromotionInstruction>(x), 
                type = typeof(President.Tutorial.Defs.UnlockPromotionInstruction) 
            };
            typeTable[1003] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.PseudoLoginInstruction(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.PseudoLoginInstruction>(x), 
                type = typeof(President.Tutorial.Defs.PseudoLoginInstruction) 
            };
            typeTable[1004] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.PvpShowBattleMembers(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.PvpShowBattleMembers>(x), 
                type = typeof(President.Tutorial.Defs.PvpShowBattleMembers) 
            };
            typeTable[1005] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.PvpShowMiniMissions(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.PvpShowMiniMissions>(x), 
                type = typeof(President.Tutorial.Defs.PvpShowMiniMissions) 
            };
            typeTable[1006] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.SetFieldRangeInstruction(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.SetFieldRangeInstruction>(x), 
                type = typeof(President.Tutorial.Defs.SetFieldRangeInstruction) 
            };
            typeTable[1007] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.ClearFieldRangeInstruction(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.ClearFieldRangeInstruction>(x), 
                type = typeof(President.Tutorial.Defs.ClearFieldRangeInstruction) 
            };
            typeTable[1008] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.SetResourceLineInstruction(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.SetResourceLineInstruction>(x), 
                type = typeof(President.Tutorial.Defs.SetResourceLineInstruction) 
            };
            // All three fields of an entry must name the same class. If constructor built one type
            // while type held another, anything relying on type would misdescribe what constructor
            // returns, and the compiler would not flag the mismatch because the fields are
            // separate delegates and values.
            typeTable[1009] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.ClearAllResourceLinesInstruction(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.ClearAllResourceLinesInstruction>(x), 
                type = typeof(President.Tutorial.Defs.ClearAllResourceLinesInstruction) 
            };
            typeTable[1010] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.SelectBuildingInstruction(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.SelectBuildingInstruction>(x), 
                type = typeof(President.Tutorial.Defs.SelectBuildingInstruction) 
            };
            typeTable[1011] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.UnselectBuildingInstruction(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.UnselectBuildingInstruction>(x), 
                type = typeof(President.Tutorial.Defs.UnselectBuildingInstruction) 
            };
            typeTable[1012] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.SelectTemporaryBuildingInstruction(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.SelectTemporaryBuildingInstruction>(x), 
                type = typeof(President.Tutorial.Defs.SelectTemporaryBuildingInstruction) 
            };
            typeTable[1013] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.SingleLoginInstruction(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.SingleLoginInstruction>(x), 
                type = typeof(President.Tutorial.Defs.SingleLoginInstruction) 
            };
            // Ids 1014 through 1018 each pair one type with one id, like the rest. A new type
            // needs an unused id, because assigning an id already used here replaces that entry
            // and leaves the earlier type with no id in this table.
            typeTable[1014] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.PlayPartVoiceInstruction(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.PlayPartVoiceInstruction>(x), 
                type = typeof(President.Tutorial.Defs.PlayPartVoiceInstruction) 
            };
            typeTable[1015] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.PlayTutorialOtherVoiceInstruction(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.PlayTutorialOtherVoiceInstruction>(x), 
                type = typeof(President.Tutorial.Defs.PlayTutorialOtherVoiceInstruction) 
            };
            typeTable[1016] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.PlayTutorialVoiceInstruction(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.PlayTutorialVoiceInstruction>(x), 
                type = typeof(President.Tutorial.Defs.PlayTutorialVoiceInstruction) 
            };
            typeTable[1017] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.StopTutorialVoiceInstruction(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.StopTutorialVoiceInstruction>(x), 
                type = typeof(President.Tutorial.Defs.StopTutorialVoiceInstruction) 
            };
            typeTable[1018] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.ReleaseTutorialVoiceInstruction(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.ReleaseTutorialVoiceInstruction>(x), 
                type = typeof(President.Tutorial.Defs.ReleaseTutorialVoiceInstruction) 
            };
            // Unlike its neighbours, id 1019 has a constructor that returns null instead of an
            // instance, so a caller invoking it gets null. Its listConstructor and type behave as
            // usual, so a List<SpotlightInstruction> can still be made for this id.
            typeTable[1019] = new ClassInfo { 
                constructor = () => null, 
                listConstructor = (x) => new List<President.Tutorial.Defs.SpotlightInstruction>(x), 
                type = typeof(President.Tutorial.Defs.SpotlightInstruction) 
            };
        }

        /// <summary>
        /// Fills the next twenty ids, 1020 through 1039, continuing straight on from 1019, where
        /// RegisterTypeTable50 stops. The two methods write disjoint ids, so they can run in either
        /// order. A lookup of any of these ids made before this method runs finds no entry from it.
        /// </summary>
        static void RegisterTypeTable51()
        {
            // For id 1020, constructor() yields a new SpotlightOnGridPositionInstruction and
            // listConstructor(x) yields a List<SpotlightOnGridPositionInstruction> from x. Each
            // call creates a separate object, so two callers asking for the same id never receive
            // the same instance from this table.
            typeTable[1020] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.SpotlightOnGridPositionInstruction(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.SpotlightOnGridPositionInstruction>(x), 
                type = typeof(President.Tutorial.Defs.SpotlightOnGridPositionInstruction) 
            };
            typeTable[1021] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.SpotlightOnBuildingInstruction(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.SpotlightOnBuildingInstruction>(x), 
                type = typeof(President.Tutorial.Defs.SpotlightOnBuildingInstruction) 
            };
            typeTable[1022] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.ZoomBuildingInstruction(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.ZoomBuildingInstruction>(x), 
                type = typeof(President.Tutorial.Defs.ZoomBuildingInstruction) 
            };
            typeTable[1023] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.ZoomBuildingDiffInstruction(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.ZoomBuildingDiffInstruction>(x), 
                type = typeof(President.Tutorial.Defs.ZoomBuildingDiffInstruction) 
            };
            typeTable[1024] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.SpotlightOnTroubleeInstruction(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.SpotlightOnTroubleeInstruction>(x), 
                type = typeof(President.Tutorial.Defs.SpotlightOnTroubleeInstruction) 
            };
            // Ids 1025, 1026 and 1027 map to three distinct types with closely matching names.
            // Swapping two of these type names between neighbouring ids would still compile, since
            // each entry stays internally consistent, so only the ids themselves keep the pairing
            // correct.
            typeTable[1025] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.FocusNeedPowerBuilding(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.FocusNeedPowerBuilding>(x), 
                type = typeof(President.Tutorial.Defs.FocusNeedPowerBuilding) 
            };
            typeTable[1026] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.FocusNeedWaterBuilding(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.FocusNeedWaterBuilding>(x), 
                type = typeof(President.Tutorial.Defs.FocusNeedWaterBuilding) 
            };
            typeTable[1027] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.FocusNeedEnergyBuilding(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.FocusNeedEnergyBuilding>(x), 
                type = typeof(President.Tutorial.Defs.FocusNeedEnergyBuilding) 
            };
            typeTable[1028] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.SpotlightGrowingHouse(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.SpotlightGrowingHouse>(x), 
                type = typeof(President.Tutorial.Defs.SpotlightGrowingHouse) 
            };
            typeTable[1029] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.UnspotlightInstruction(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.UnspotlightInstruction>(x), 
                type = typeof(President.Tutorial.Defs.UnspotlightInstruction) 
            };
            // Id 1030 builds a SpotlightOnNothing. Like every entry from 1020 through 1035, its
            // constructor returns a new object, unlike id 1036 below.
            typeTable[1030] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.SpotlightOnNothing(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.SpotlightOnNothing>(x), 
                type = typeof(President.Tutorial.Defs.SpotlightOnNothing) 
            };
            typeTable[1031] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.SpotlightMoveInstruction(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.SpotlightMoveInstruction>(x), 
                type = typeof(President.Tutorial.Defs.SpotlightMoveInstruction) 
            };
            typeTable[1032] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.SpotlightAnimateInstruction(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.SpotlightAnimateInstruction>(x), 
                type = typeof(President.Tutorial.Defs.SpotlightAnimateInstruction) 
            };
            typeTable[1033] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.SpotlightOnUI(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.SpotlightOnUI>(x), 
                type = typeof(President.Tutorial.Defs.SpotlightOnUI) 
            };
            typeTable[1034] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.SpotlistOnStoreBuildingItem(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.SpotlistOnStoreBuildingItem>(x), 
                type = typeof(President.Tutorial.Defs.SpotlistOnStoreBuildingItem) 
            };
            typeTable[1035] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.SpotlistOnStoreLandItem(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.SpotlistOnStoreLandItem>(x), 
                type = typeof(President.Tutorial.Defs.SpotlistOnStoreLandItem) 
            };
            // Id 1036 is the second entry whose constructor returns null, after 1019. Asking this
            // id for an instance gives null, while listConstructor still produces a
            // List<SpotlightOnStoreItem> and type still reports SpotlightOnStoreItem.
            typeTable[1036] = new ClassInfo { 
                constructor = () => null, 
                listConstructor = (x) => new List<President.Tutorial.Defs.SpotlightOnStoreItem>(x), 
                type = typeof(President.Tutorial.Defs.SpotlightOnStoreItem) 
            };
            typeTable[1037] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.SpotlightOnStoreItemInfo(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.SpotlightOnStoreItemInfo>(x), 
                type = typeof(President.Tutorial.Defs.SpotlightOnStoreItemInfo) 
            };
            typeTable[1038] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.SpotlightOnProduceItem(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.SpotlightOnProduceItem>(x), 
                type = typeof(President.Tutorial.Defs.SpotlightOnProduceItem) 
            };
            // Id 1039 closes the block. Counting 1019 and 1036, this file registers forty ids, and
            // thirty-eight of them yield an instance from constructor.
            typeTable[1039] = new ClassInfo { 
                constructor = () => new President.Tutorial.Defs.SpotlightLandStoreItem(), 
                listConstructor = (x) => new List<President.Tutorial.Defs.SpotlightLandStoreItem>(x), 
                type = typeof(President.Tutorial.Defs.SpotlightLandStoreItem) 
            };
        }
    }
}
