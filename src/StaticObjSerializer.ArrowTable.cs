/*
 * Registers forty entries, ids 880 through 919, in the shared typeTable that StaticObjSerializer
 * uses to map numeric type ids to .NET types and factories. Id 880 is a polymorphic entry for Msg
 * whose concrete subtype is chosen from the value of its field "c", read either as a string name
 * or as an integer. Ids 881 to 887 are the message subtypes that choice points at. The remaining
 * ids cover tutorial instruction and balloon types, each with one factory for a single instance
 * and one for a typed list. Both registration methods only write into typeTable, so they must run
 * before any lookup of these ids.
 */
using UnityEngine;
using System.Collections.Generic;

namespace President
{
public partial class StaticObjSerializer
{

	/// <summary>
	/// Fills ids 880 to 899: the Msg dispatch entry, its concrete message subtypes, and the first
	/// tutorial instruction types. Ids are written as literals, so each must stay unique across all
	/// RegisterTypeTable methods, or a later assignment to the same index replaces the earlier
	/// entry.
	/// </summary>
	static void RegisterTypeTable44() {
		// Unlike the ClassInfo entries below, this entry carries a discriminator: fieldName and
		// fieldNameKey both name the field "c", and the two maps turn its value into a type id.
		// The string and integer maps agree entry by entry, so "COMPLETE_MATCHING" and 6 both give
		// 878, and "USER" and 15 both give 887. "NONE" and 0 give 881, which is also
		// defaultTypeId. Ids 874 and 880 appear in neither map, and the integers 2 and 3 have no
		// entry.
		typeTable[880] = new SubClassInfo {
			type = typeof( President.Networking.Msg ),
			constructor = () => { return new President.Networking.Msg(); },
			listConstructor = (x) => { return new List<President.Networking.Msg>(x); },
			fieldName = "c",
			fieldNameKey = new DicKey("c"),
			defaultTypeId = 881,
			stringToTypeId = new Dictionary<string, int> { { "ACTION", 872 },{ "CONNECTION", 873 },{ "MESSAGE_JOIN_MULTI", 875 },{ "MESSAGE_JOIN_SOCIAL", 876 },{ "LOG_MESSAGES", 877 },{ "COMPLETE_MATCHING", 878 },{ "REFRESH", 879 },{ "NONE", 881 },{ "MULTI_LEAVE", 882 },{ "MULTI_ROOM", 883 },{ "REQUEST_MESSAGES", 884 },{ "SOCIAL_LEAVE", 885 },{ "SOCIAL_ROOM", 886 },{ "USER", 887 },},
			intToTypeId = new Dictionary<int, int> { { 4, 872 },{ 1, 873 },{ 14, 875 },{ 13, 876 },{ 12, 877 },{ 6, 878 },{ 5, 879 },{ 0, 881 },{ 10, 882 },{ 8, 883 },{ 11, 884 },{ 9, 885 },{ 7, 886 },{ 15, 887 },}
		};
		// Id 881 is the id named by defaultTypeId in entry 880, and it is also the target of both
		// "NONE" and 0.
		typeTable[881] = new ClassInfo{constructor = () => { return new President.Networking.NoneMsg(); }, listConstructor = (x) => { return new List<President.Networking.NoneMsg>(x); }, type = typeof( President.Networking.NoneMsg) };
		// Ids 882 to 887 are the remaining targets of the maps in entry 880, in the same order as
		// their string keys. Renumbering any of them means editing both maps as well, or the
		// discriminator would resolve to the wrong type.
		typeTable[882] = new ClassInfo{constructor = () => { return new President.Networking.MultiLeaveRoomMsg(); }, listConstructor = (x) => { return new List<President.Networking.MultiLeaveRoomMsg>(x); }, type = typeof( President.Networking.MultiLeaveRoomMsg) };
		typeTable[883] = new ClassInfo{constructor = () => { return new President.Networking.MultiRoomMsg(); }, listConstructor = (x) => { return new List<President.Networking.MultiRoomMsg>(x); }, type = typeof( President.Networking.MultiRoomMsg) };
		typeTable[884] = new ClassInfo{constructor = () => { return new President.Networking.RequestMessagesMsg(); }, listConstructor = (x) => { return new List<President.Networking.RequestMessagesMsg>(x); }, type = typeof( President.Networking.RequestMessagesMsg) };
		typeTable[885] = new ClassInfo{constructor = () => { return new President.Networking.SocialLeaveRoomMsg(); }, listConstructor = (x) => { return new List<President.Networking.SocialLeaveRoomMsg>(x); }, type = typeof( President.Networking.SocialLeaveRoomMsg) };
		typeTable[886] = new ClassInfo{constructor = () => { return new President.Networking.SocialRoomMsg(); }, listConstructor = (x) => { return new List<President.Networking.SocialRoomMsg>(x); }, type = typeof( President.Networking.SocialRoomMsg) };
		typeTable[887] = new ClassInfo{constructor = () => { return new President.Networking.UserMsg(); }, listConstructor = (x) => { return new List<President.Networking.UserMsg>(x); }, type = typeof( President.Networking.UserMsg) };
		// From here on, entries are plain ClassInfo records with no discriminator, so the concrete
		// type is fixed by the id itself.
		typeTable[888] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.ActionSenderLocker(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.ActionSenderLocker>(x); }, type = typeof( President.Tutorial.Defs.ActionSenderLocker) };
		// The constructor for ArrowInstruction returns null instead of an instance, while
		// listConstructor still builds a typed List<ArrowInstruction>. The ArrowOn ids that follow
		// each construct their own type.
		typeTable[889] = new ClassInfo{constructor = () => { return null; }, listConstructor = (x) => { return new List<President.Tutorial.Defs.ArrowInstruction>(x); }, type = typeof( President.Tutorial.Defs.ArrowInstruction) };
		typeTable[890] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.ArrowOnUIInstruction(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.ArrowOnUIInstruction>(x); }, type = typeof( President.Tutorial.Defs.ArrowOnUIInstruction) };
		typeTable[891] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.ArrowOnStoreCategoryInstruction(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.ArrowOnStoreCategoryInstruction>(x); }, type = typeof( President.Tutorial.Defs.ArrowOnStoreCategoryInstruction) };
		typeTable[892] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.ArrowOnStoreItemInstruction(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.ArrowOnStoreItemInstruction>(x); }, type = typeof( President.Tutorial.Defs.ArrowOnStoreItemInstruction) };
		typeTable[893] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.ArrowOnBuildingInstruction(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.ArrowOnBuildingInstruction>(x); }, type = typeof( President.Tutorial.Defs.ArrowOnBuildingInstruction) };
		typeTable[894] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.ArrowOnSkillBuildingInstruction(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.ArrowOnSkillBuildingInstruction>(x); }, type = typeof( President.Tutorial.Defs.ArrowOnSkillBuildingInstruction) };
		// Every constructor lambda in these entries calls a parameterless constructor, so each
		// registered type other than ArrowInstruction needs one.
		typeTable[895] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.ArrowOnGridInstruction(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.ArrowOnGridInstruction>(x); }, type = typeof( President.Tutorial.Defs.ArrowOnGridInstruction) };
		typeTable[896] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.ArrowOnBuildingBalloonInstruction(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.ArrowOnBuildingBalloonInstruction>(x); }, type = typeof( President.Tutorial.Defs.ArrowOnBuildingBalloonInstruction) };
		typeTable[897] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.ArrowOnMobInstruction(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.ArrowOnMobInstruction>(x); }, type = typeof( President.Tutorial.Defs.ArrowOnMobInstruction) };
		typeTable[898] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.ClearArrowsInstruction(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.ClearArrowsInstruction>(x); }, type = typeof( President.Tutorial.Defs.ClearArrowsInstruction) };
		// The balloon entries begin at 899 and continue at 900 through 902 in RegisterTypeTable45,
		// so the id run stays contiguous across the two methods.
		typeTable[899] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.BalloonFalse(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.BalloonFalse>(x); }, type = typeof( President.Tutorial.Defs.BalloonFalse) };


	}

	/// <summary>
	/// Fills ids 900 to 919 using the same ClassInfo shape as the plain entries above. It writes no
	/// id that RegisterTypeTable44 writes, so the two methods can run in either order.
	/// </summary>
	static void RegisterTypeTable45() {
		typeTable[900] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.BalloonActive(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.BalloonActive>(x); }, type = typeof( President.Tutorial.Defs.BalloonActive) };
		typeTable[901] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.BalloonFalseALL(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.BalloonFalseALL>(x); }, type = typeof( President.Tutorial.Defs.BalloonFalseALL) };
		typeTable[902] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.BalloonActiveALL(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.BalloonActiveALL>(x); }, type = typeof( President.Tutorial.Defs.BalloonActiveALL) };
		// Each listConstructor passes x straight to a List<T> constructor, so the meaning of x,
		// whether a capacity or a source sequence, depends on what the caller hands in.
		typeTable[903] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.AddBuildTimeInstructions(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.AddBuildTimeInstructions>(x); }, type = typeof( President.Tutorial.Defs.AddBuildTimeInstructions) };
		typeTable[904] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.AddActiveSkillTimeInstructions(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.AddActiveSkillTimeInstructions>(x); }, type = typeof( President.Tutorial.Defs.AddActiveSkillTimeInstructions) };
		typeTable[905] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.BuildingEffectInstruction(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.BuildingEffectInstruction>(x); }, type = typeof( President.Tutorial.Defs.BuildingEffectInstruction) };
		typeTable[906] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.BuildingSpriteInstruction(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.BuildingSpriteInstruction>(x); }, type = typeof( President.Tutorial.Defs.BuildingSpriteInstruction) };
		// The camera entries at 907 to 909 and 911 are separated by the grid input entry at 910.
		// Ids follow registration order rather than grouping by name.
		typeTable[907] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.CameraMoveInstruction(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.CameraMoveInstruction>(x); }, type = typeof( President.Tutorial.Defs.CameraMoveInstruction) };
		typeTable[908] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.CameraMoveBuildingInstruction(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.CameraMoveBuildingInstruction>(x); }, type = typeof( President.Tutorial.Defs.CameraMoveBuildingInstruction) };
		typeTable[909] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.CameraMoveSkillBuildingInstruction(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.CameraMoveSkillBuildingInstruction>(x); }, type = typeof( President.Tutorial.Defs.CameraMoveSkillBuildingInstruction) };
		typeTable[910] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.GridInputSelectFieldInstruction(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.GridInputSelectFieldInstruction>(x); }, type = typeof( President.Tutorial.Defs.GridInputSelectFieldInstruction) };
		typeTable[911] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.CameraShakeInstruction(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.CameraShakeInstruction>(x); }, type = typeof( President.Tutorial.Defs.CameraShakeInstruction) };
		typeTable[912] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.ViewModeOnInstruction(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.ViewModeOnInstruction>(x); }, type = typeof( President.Tutorial.Defs.ViewModeOnInstruction) };
		typeTable[913] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.ViewModeOffInstruction(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.ViewModeOffInstruction>(x); }, type = typeof( President.Tutorial.Defs.ViewModeOffInstruction) };
		// The character entries 914 to 916 and the fade entries 917 to 919 follow the same
		// pattern: one fresh instance per constructor call and a typed list per listConstructor
		// call.
		typeTable[914] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.CreateCharacterInstruction(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.CreateCharacterInstruction>(x); }, type = typeof( President.Tutorial.Defs.CreateCharacterInstruction) };
		typeTable[915] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.SetCharacterMotionInstruction(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.SetCharacterMotionInstruction>(x); }, type = typeof( President.Tutorial.Defs.SetCharacterMotionInstruction) };
		typeTable[916] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.DestroyCharacterInstruction(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.DestroyCharacterInstruction>(x); }, type = typeof( President.Tutorial.Defs.DestroyCharacterInstruction) };
		typeTable[917] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.FadeOutPennyInstruction(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.FadeOutPennyInstruction>(x); }, type = typeof( President.Tutorial.Defs.FadeOutPennyInstruction) };
		typeTable[918] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.FadeOutDestroyInstruction(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.FadeOutDestroyInstruction>(x); }, type = typeof( President.Tutorial.Defs.FadeOutDestroyInstruction) };
		// Id 919 closes the run of forty contiguous ids that the two methods in this file write.
		typeTable[919] = new ClassInfo{constructor = () => { return new President.Tutorial.Defs.FadeInPennyInstruction(); }, listConstructor = (x) => { return new List<President.Tutorial.Defs.FadeInPennyInstruction>(x); }, type = typeof( President.Tutorial.Defs.FadeInPennyInstruction) };
	}

}

}
