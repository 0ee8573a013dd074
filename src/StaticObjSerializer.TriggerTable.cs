/*
 * Fills the shared static typeTable with numeric ids from 840 through 879. Each id maps to a
 * ClassInfo that says how to build an instance, how to build a List of that exact type, and which
 * System.Type the id stands for. RegisterTypeTable42 writes ids 840 to 859 and RegisterTypeTable43
 * writes ids 860 to 879. Two entries are SubClassInfo, which add a discriminator field name and
 * string and integer maps from that field's value to another id in the same table. The Trigger map
 * at 858 points at ids 860 to 864, which only RegisterTypeTable43 writes, so both methods must
 * have run before that map is followed.
 */
using System.Collections.Generic;
using CielaSpike;
using Lanneren.StaticSerialize;
using IxtavikTools;
using LoadInterpreter;
using LoadInterpreter.Utility;
using LoadInterpreter.Utility.Calculator;
using President;
using President.Dic;
using President.Loader;
using President.Models;
using President.Models.Building;
using President.Models.Skills;
using President.Models.Skills.Passive;
using President.Models.Skills.Tool;
using President.Models.Skills.Transform;
using President.Networking;
using President.Networking.UnityClasses;
using UnityEngine;
using UnityEngine.UI;

namespace President {
    public partial class StaticObjSerializer {
/// <summary>
/// Writes ids 840 through 859 in ascending order, one per statement. Each write uses the Dictionary
/// indexer, so an id already present is replaced rather than rejected, and calling this method
/// twice leaves the same entries.
/// </summary>
private static void RegisterTypeTable42() {
// c683 and the other locals are only aliases of the static typeTable field, so every write lands
// in that one shared dictionary.
Dictionary<int, ClassInfo> c683 = typeTable;
// Most plain entries follow this pattern. constructor calls the type's parameterless constructor,
// listConstructor passes its argument straight to new List<T>(x) so the list is typed to the exact
// class, and type records the matching System.Type.
c683[840] = new ClassInfo() {constructor = (() => { return new President.Models.Skills.ShippingPassiveSkill();}), listConstructor = ((x) => { return new List<President.Models.Skills.ShippingPassiveSkill>(x); }), type = typeof(President.Models.Skills.ShippingPassiveSkill)};
Dictionary<int, ClassInfo> c686 = typeTable;
c686[841] = new ClassInfo() {constructor = (() => { return new President.Models.Skills.SnatchSkillParameterPassiveSkill();}), listConstructor = ((x) => { return new List<President.Models.Skills.SnatchSkillParameterPassiveSkill>(x); }), type = typeof(President.Models.Skills.SnatchSkillParameterPassiveSkill)};
Dictionary<int, ClassInfo> c689 = typeTable;
c689[842] = new ClassInfo() {constructor = (() => { return new President.Models.Skills.StayPeoplePassiveSkill();}), listConstructor = ((x) => { return new List<President.Models.Skills.StayPeoplePassiveSkill>(x); }), type = typeof(President.Models.Skills.StayPeoplePassiveSkill)};
Dictionary<int, ClassInfo> c692 = typeTable;
// Ids 843 and 844 use classes from the Passive sub-namespace while their neighbours come from
// President.Models.Skills. The table keys on the numeric id, so the namespace only matters inside
// the typeof and constructor expressions.
c692[843] = new ClassInfo() {constructor = (() => { return new President.Models.Skills.Passive.TreasureWatchPassiveSkill();}), listConstructor = ((x) => { return new List<President.Models.Skills.Passive.TreasureWatchPassiveSkill>(x); }), type = typeof(President.Models.Skills.Passive.TreasureWatchPassiveSkill)};
Dictionary<int, ClassInfo> c695 = typeTable;
c695[844] = new ClassInfo() {constructor = (() => { return new President.Models.Skills.Passive.TreasureHolderPassiveSkill();}), listConstructor = ((x) => { return new List<President.Models.Skills.Passive.TreasureHolderPassiveSkill>(x); }), type = typeof(President.Models.Skills.Passive.TreasureHolderPassiveSkill)};
Dictionary<int, ClassInfo> c698 = typeTable;
// Ids 845 through 856 are twelve variants registered in the same shape. Each id is distinct, so
// none overwrites another here.
c698[845] = new ClassInfo() {constructor = (() => { return new President.Models.Skills.CollectCoinCapacityPersentUpFromSupportBuildingPassiveSkill();}), listConstructor = ((x) => { return new List<President.Models.Skills.CollectCoinCapacityPersentUpFromSupportBuildingPassiveSkill>(x); }), type = typeof(President.Models.Skills.CollectCoinCapacityPersentUpFromSupportBuildingPassiveSkill)};
Dictionary<int, ClassInfo> c701 = typeTable;
c701[846] = new ClassInfo() {constructor = (() => { return new President.Models.Skills.CollectCoinCapacityValueUpFromSupportBuildingPassiveSkill();}), listConstructor = ((x) => { return new List<President.Models.Skills.CollectCoinCapacityValueUpFromSupportBuildingPassiveSkill>(x); }), type = typeof(President.Models.Skills.CollectCoinCapacityValueUpFromSupportBuildingPassiveSkill)};
Dictionary<int, ClassInfo> c704 = typeTable;
c704[847] = new ClassInfo() {constructor = (() => { return new President.Models.Skills.PeopleCapacityPersentUpFromSupportBuildingPassiveSkill();}), listConstructor = ((x) => { return new List<President.Models.Skills.PeopleCapacityPersentUpFromSupportBuildingPassiveSkill>(x); }), type = typeof(President.Models.Skills.PeopleCapacityPersentUpFromSupportBuildingPassiveSkill)};
Dictionary<int, ClassInfo> c707 = typeTable;
c707[848] = new ClassInfo() {constructor = (() => { return new President.Models.Skills.PeopleCapacityValueUpFromSupportBuildingPassiveSkill();}), listConstructor = ((x) => { return new List<President.Models.Skills.PeopleCapacityValueUpFromSupportBuildingPassiveSkill>(x); }), type = typeof(President.Models.Skills.PeopleCapacityValueUpFromSupportBuildingPassiveSkill)};
Dictionary<int, ClassInfo> c710 = typeTable;
c710[849] = new ClassInfo() {constructor = (() => { return new President.Models.Skills.ItemCapacityPersentUpFromSupportBuildingPassiveSkill();}), listConstructor = ((x) => { return new List<President.Models.Skills.ItemCapacityPersentUpFromSupportBuildingPassiveSkill>(x); }), type = typeof(President.Models.Skills.ItemCapacityPersentUpFromSupportBuildingPassiveSkill)};
Dictionary<int, ClassInfo> c713 = typeTable;
c713[850] = new ClassInfo() {constructor = (() => { return new President.Models.Skills.ItemCapacityValueUpFromSupportBuildingPassiveSkill();}), listConstructor = ((x) => { return new List<President.Models.Skills.ItemCapacityValueUpFromSupportBuildingPassiveSkill>(x); }), type = typeof(President.Models.Skills.ItemCapacityValueUpFromSupportBuildingPassiveSkill)};
Dictionary<int, ClassInfo> c716 = typeTable;
c716[851] = new ClassInfo() {constructor = (() => { return new President.Models.Skills.CollectCoinCapacityPersentUpFromSupportBuildingPeoplePassiveSkill();}), listConstructor = ((x) => { return new List<President.Models.Skills.CollectCoinCapacityPersentUpFromSupportBuildingPeoplePassiveSkill>(x); }), type = typeof(President.Models.Skills.CollectCoinCapacityPersentUpFromSupportBuildingPeoplePassiveSkill)};
Dictionary<int, ClassInfo> c719 = typeTable;
c719[852] = new ClassInfo() {constructor = (() => { return new President.Models.Skills.CollectCoinCapacityValueUpFromSupportBuildingPeoplePassiveSkill();}), listConstructor = ((x) => { return new List<President.Models.Skills.CollectCoinCapacityValueUpFromSupportBuildingPeoplePassiveSkill>(x); }), type = typeof(President.Models.Skills.CollectCoinCapacityValueUpFromSupportBuildingPeoplePassiveSkill)};
Dictionary<int, ClassInfo> c722 = typeTable;
c722[853] = new ClassInfo() {constructor = (() => { return new President.Models.Skills.PeopleCapacityPersentUpFromSupportBuildingPeoplePassiveSkill();}), listConstructor = ((x) => { return new List<President.Models.Skills.PeopleCapacityPersentUpFromSupportBuildingPeoplePassiveSkill>(x); }), type = typeof(President.Models.Skills.PeopleCapacityPersentUpFromSupportBuildingPeoplePassiveSkill)};
Dictionary<int, ClassInfo> c725 = typeTable;
c725[854] = new ClassInfo() {constructor = (() => { return new President.Models.Skills.PeopleCapacityValueUpFromSupportBuildingPeoplePassiveSkill();}), listConstructor = ((x) => { return new List<President.Models.Skills.PeopleCapacityValueUpFromSupportBuildingPeoplePassiveSkill>(x); }), type = typeof(President.Models.Skills.PeopleCapacityValueUpFromSupportBuildingPeoplePassiveSkill)};
Dictionary<int, ClassInfo> c728 = typeTable;
c728[855] = new ClassInfo() {constructor = (() => { return new President.Models.Skills.ItemCapacityPersentUpFromSupportBuildingPeoplePassiveSkill();}), listConstructor = ((x) => { return new List<President.Models.Skills.ItemCapacityPersentUpFromSupportBuildingPeoplePassiveSkill>(x); }), type = typeof(President.Models.Skills.ItemCapacityPersentUpFromSupportBuildingPeoplePassiveSkill)};
Dictionary<int, ClassInfo> c731 = typeTable;
c731[856] = new ClassInfo() {constructor = (() => { return new President.Models.Skills.ItemCapacityValueUpFromSupportBuildingPeoplePassiveSkill();}), listConstructor = ((x) => { return new List<President.Models.Skills.ItemCapacityValueUpFromSupportBuildingPeoplePassiveSkill>(x); }), type = typeof(President.Models.Skills.ItemCapacityValueUpFromSupportBuildingPeoplePassiveSkill)};
Dictionary<int, ClassInfo> c734 = typeTable;
c734[857] = new ClassInfo() {constructor = (() => { return new President.Models.TranslateModel();}), listConstructor = ((x) => { return new List<President.Models.TranslateModel>(x); }), type = typeof(President.Models.TranslateModel)};
Dictionary<int, ClassInfo> c737 = typeTable;
// Trigger's constructor returns null, so this entry makes no instance by itself. fieldName and
// fieldNameKey name the discriminator field "type", and the two maps turn its value into the id of
// a concrete trigger entry. For example, the string "SUPPORT" or the integer 1 both give 860, the
// SupportTrigger entry written by RegisterTypeTable43, and "SHORTAGE_WATER" or 7 give 864. The
// integer map has no keys 3 or 4. defaultTypeId is 859, the NoneTrigger entry registered next.
c737[858] = new SubClassInfo() {type = typeof(President.Models.Trigger), constructor = (() => { return null; }), listConstructor = ((x) => { return new List<President.Models.Trigger>(x); }), fieldName = "type", fieldNameKey = new DicKey("type"), stringToTypeId = new Dictionary<string, int>() {{"NONE", 859}, {"SUPPORT", 860}, {"PEOPLE", 861}, {"HAPPENING", 862}, {"SHORTAGE_ELECTRICITY", 863}, {"SHORTAGE_WATER", 864}}, intToTypeId = new Dictionary<int, int>() {{0, 859}, {1, 860}, {2, 861}, {5, 862}, {6, 863}, {7, 864}}, defaultTypeId = 859};
Dictionary<int, ClassInfo> c772 = typeTable;
// Id 859 is both the "NONE"/0 target and the defaultTypeId of the Trigger map above. It is the
// only trigger subtype written in this method.
c772[859] = new ClassInfo() {constructor = (() => { return new President.Models.NoneTrigger();}), listConstructor = ((x) => { return new List<President.Models.NoneTrigger>(x); }), type = typeof(President.Models.NoneTrigger)};
}
/// <summary>
/// Writes ids 860 through 879, continuing straight on from RegisterTypeTable42. Its first five
/// entries are the targets of the Trigger map registered there, so following that map needs this
/// method to have run as well.
/// </summary>
private static void RegisterTypeTable43() {
Dictionary<int, ClassInfo> c771 = typeTable;
// Ids 860 to 864 match the Trigger map in order: SUPPORT/1, PEOPLE/2, HAPPENING/5,
// SHORTAGE_ELECTRICITY/6 and SHORTAGE_WATER/7.
c771[860] = new ClassInfo() {constructor = (() => { return new President.Models.SupportTrigger();}), listConstructor = ((x) => { return new List<President.Models.SupportTrigger>(x); }), type = typeof(President.Models.SupportTrigger)};
Dictionary<int, ClassInfo> c774 = typeTable;
c774[861] = new ClassInfo() {constructor = (() => { return new President.Models.PeopleTrigger();}), listConstructor = ((x) => { return new List<President.Models.PeopleTrigger>(x); }), type = typeof(President.Models.PeopleTrigger)};
Dictionary<int, ClassInfo> c777 = typeTable;
c777[862] = new ClassInfo() {constructor = (() => { return new President.Models.HappeningTrigger();}), listConstructor = ((x) => { return new List<President.Models.HappeningTrigger>(x); }), type = typeof(President.Models.HappeningTrigger)};
Dictionary<int, ClassInfo> c780 = typeTable;
c780[863] = new ClassInfo() {constructor = (() => { return new President.Models.ShortageElectricityTrigger();}), listConstructor = ((x) => { return new List<President.Models.ShortageElectricityTrigger>(x); }), type = typeof(President.Models.ShortageElectricityTrigger)};
Dictionary<int, ClassInfo> c783 = typeTable;
c783[864] = new ClassInfo() {constructor = (() => { return new President.Models.ShortageWaterTrigger();}), listConstructor = ((x) => { return new List<President.Models.ShortageWaterTrigger>(x); }), type = typeof(President.Models.ShortageWaterTrigger)};
Dictionary<int, ClassInfo> c786 = typeTable;
// Like Trigger, MarkerWeakAction has a constructor that returns null, while listConstructor still
// builds a List<MarkerWeakAction>. So a list with this element type can be created even though the
// entry creates no element.
c786[865] = new ClassInfo() {constructor = (() => { return null; }), listConstructor = ((x) => { return new List<President.Models.MarkerWeakAction>(x); }), type = typeof(President.Models.MarkerWeakAction)};
Dictionary<int, ClassInfo> c790 = typeTable;
c790[866] = new ClassInfo() {constructor = (() => { return new President.Models.PlotMarkerWeakAction();}), listConstructor = ((x) => { return new List<President.Models.PlotMarkerWeakAction>(x); }), type = typeof(President.Models.PlotMarkerWeakAction)};
Dictionary<int, ClassInfo> c793 = typeTable;
c793[867] = new ClassInfo() {constructor = (() => { return new President.Models.RemoveMarkerWeakAction();}), listConstructor = ((x) => { return new List<President.Models.RemoveMarkerWeakAction>(x); }), type = typeof(President.Models.RemoveMarkerWeakAction)};
Dictionary<int, ClassInfo> c796 = typeTable;
// PresidentWeakAction dispatches on the field "action", and its targets are not one block.
// "PLOT_MARKER"/1 gives 866 and "REMOVE_MARKER"/2 gives 867, both registered above, while "NONE"/0
// gives 870 and "TAP"/3 gives 871, both registered below. defaultTypeId is 870, the NoneWeakAction
// entry.
c796[868] = new SubClassInfo() {type = typeof(President.Models.PresidentWeakAction), constructor = (() => { return null; }), listConstructor = ((x) => { return new List<President.Models.PresidentWeakAction>(x); }), fieldName = "action", fieldNameKey = new DicKey("action"), stringToTypeId = new Dictionary<string, int>() {{"PLOT_MARKER", 866}, {"REMOVE_MARKER", 867}, {"NONE", 870}, {"TAP", 871}}, intToTypeId = new Dictionary<int, int>() {{1, 866}, {2, 867}, {0, 870}, {3, 871}}, defaultTypeId = 870};
Dictionary<int, ClassInfo> c799 = typeTable;
// UserRelatedWeakAction also has a null constructor. It sits at 869, between the
// PresidentWeakAction map at 868 and that map's targets 870 and 871, without being a target of
// either map.
c799[869] = new ClassInfo() {constructor = (() => { return null; }), listConstructor = ((x) => { return new List<President.Models.UserRelatedWeakAction>(x); }), type = typeof(President.Models.UserRelatedWeakAction)};
Dictionary<int, ClassInfo> c801 = typeTable;
c801[870] = new ClassInfo() {constructor = (() => { return new President.Models.NoneWeakAction();}), listConstructor = ((x) => { return new List<President.Models.NoneWeakAction>(x); }), type = typeof(President.Models.NoneWeakAction)};
Dictionary<int, ClassInfo> c804 = typeTable;
c804[871] = new ClassInfo() {constructor = (() => { return new President.Models.TapWeakAction();}), listConstructor = ((x) => { return new List<President.Models.TapWeakAction>(x); }), type = typeof(President.Models.TapWeakAction)};
Dictionary<int, ClassInfo> c807 = typeTable;
// From 872 the ids move to the networking message classes. None of them is a target of the
// SubClassInfo maps in this file.
c807[872] = new ClassInfo() {constructor = (() => { return new President.Networking.ActionMsg();}), listConstructor = ((x) => { return new List<President.Networking.ActionMsg>(x); }), type = typeof(President.Networking.ActionMsg)};
Dictionary<int, ClassInfo> c810 = typeTable;
c810[873] = new ClassInfo() {constructor = (() => { return new President.Networking.ConnectionMsg();}), listConstructor = ((x) => { return new List<President.Networking.ConnectionMsg>(x); }), type = typeof(President.Networking.ConnectionMsg)};
Dictionary<int, ClassInfo> c813 = typeTable;
// JoinMsg is the one message entry with a null constructor. JoinMultiMsg and JoinSocialMsg, at 875
// and 876, do construct instances.
c813[874] = new ClassInfo() {constructor = (() => { return null; }), listConstructor = ((x) => { return new List<President.Networking.JoinMsg>(x); }), type = typeof(President.Networking.JoinMsg)};
Dictionary<int, ClassInfo> c816 = typeTable;
c816[875] = new ClassInfo() {constructor = (() => { return new President.Networking.JoinMultiMsg();}), listConstructor = ((x) => { return new List<President.Networking.JoinMultiMsg>(x); }), type = typeof(President.Networking.JoinMultiMsg)};
Dictionary<int, ClassInfo> c819 = typeTable;
c819[876] = new ClassInfo() {constructor = (() => { return new President.Networking.JoinSocialMsg();}), listConstructor = ((x) => { return new List<President.Networking.JoinSocialMsg>(x); }), type = typeof(President.Networking.JoinSocialMsg)};
Dictionary<int, ClassInfo> c822 = typeTable;
c822[877] = new ClassInfo() {constructor = (() => { return new President.Networking.LogMessagesMsg();}), listConstructor = ((x) => { return new List<President.Networking.LogMessagesMsg>(x); }), type = typeof(President.Networking.LogMessagesMsg)};
Dictionary<int, ClassInfo> c825 = typeTable;
c825[878] = new ClassInfo() {constructor = (() => { return new President.Networking.MatchingCompleteMsg();}), listConstructor = ((x) => { return new List<President.Networking.MatchingCompleteMsg>(x); }), type = typeof(President.Networking.MatchingCompleteMsg)};
Dictionary<int, ClassInfo> c828 = typeTable;
// MatchingRefreshMsg at 879 closes the range. After both methods run, the table holds an entry for
// every id from 840 through 879.
c828[879] = new ClassInfo() {constructor = (() => { return new President.Networking.MatchingRefreshMsg();}), listConstructor = ((x) => { return new List<President.Networking.MatchingRefreshMsg>(x); }), type = typeof(President.Networking.MatchingRefreshMsg)};
}
	}
}
