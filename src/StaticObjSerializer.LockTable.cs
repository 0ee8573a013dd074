/*
 * Fills a shared static lookup that maps integer ids to ClassInfo records, each bundling a
 * parameterless factory, a list factory and the Type object for one tutorial definition class. Two
 * registration methods write consecutive id ranges into the same dictionary, 920 to 939 and 940 to
 * 959, twenty entries each. Both assume the dictionary already exists, because they only assign
 * into it and never create it. Entries are written with the indexer, so running a method twice, or
 * registering one of these ids elsewhere, replaces the earlier record rather than failing, and the
 * last writer for an id wins.
 */
using System.Collections.Generic;

namespace President
{
    public partial class StaticObjSerializer
	{
		/// <summary>
		/// Shared by every partial piece of this class and keyed only by integer id, so two classes
		/// can be told apart here only if their ids differ, and an unregistered id has no entry at
		/// all. It must be non-null before RegisterTypeTable46 or RegisterTypeTable47 runs, or the
		/// first indexer assignment throws NullReferenceException.
		/// </summary>
		private static Dictionary<int, ClassInfo> typeTable;
		/// <summary>
		/// Registers ids 920 through 939 in ascending order with no gaps. In each entry all three
		/// members refer to one class, so an id resolves to a matching factory, list factory and
		/// Type. This method does not depend on RegisterTypeTable47 having run, because the two id
		/// ranges do not overlap.
		/// </summary>
		private static void RegisterTypeTable46()
		{
			// Sets the pattern for every entry below. The constructor returns a fresh default
			// instance, and listConstructor passes its argument straight to the matching List<T>
			// constructor. The type member holds that same class's Type, written with the full
			// President prefix, while the lambdas rely on the enclosing President namespace to
			// resolve Tutorial.Defs.
			typeTable[920] = new ClassInfo {
				constructor = () => new Tutorial.Defs.FadeInTalkmanInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.FadeInTalkmanInstruction> (x),
				type = typeof(President.Tutorial.Defs.FadeInTalkmanInstruction)
			};
			typeTable[921] = new ClassInfo {
				constructor = () => new Tutorial.Defs.ShowCoinEffectInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.ShowCoinEffectInstruction> (x),
				type = typeof(President.Tutorial.Defs.ShowCoinEffectInstruction)
			};
			typeTable[922] = new ClassInfo {
				constructor = () => new Tutorial.Defs.ShowBattlePointEffectInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.ShowBattlePointEffectInstruction> (x),
				type = typeof(President.Tutorial.Defs.ShowBattlePointEffectInstruction)
			};
			typeTable[923] = new ClassInfo {
				constructor = () => new Tutorial.Defs.ShowGoldPointEffectInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.ShowGoldPointEffectInstruction> (x),
				type = typeof(President.Tutorial.Defs.ShowGoldPointEffectInstruction)
			};
			typeTable[924] = new ClassInfo {
				constructor = () => new Tutorial.Defs.CheckBuildingInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.CheckBuildingInstruction> (x),
				type = typeof(President.Tutorial.Defs.CheckBuildingInstruction)
			};
			typeTable[925] = new ClassInfo {
				constructor = () => new Tutorial.Defs.ConnectNearestRoadInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.ConnectNearestRoadInstruction> (x),
				type = typeof(President.Tutorial.Defs.ConnectNearestRoadInstruction)
			};
			typeTable[926] = new ClassInfo {
				constructor = () => new Tutorial.Defs.InvokeEventPanelInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.InvokeEventPanelInstruction> (x),
				type = typeof(President.Tutorial.Defs.InvokeEventPanelInstruction)
			};
			typeTable[927] = new ClassInfo {
				constructor = () => new Tutorial.Defs.FadeInInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.FadeInInstruction> (x),
				type = typeof(President.Tutorial.Defs.FadeInInstruction)
			};
			typeTable[928] = new ClassInfo {
				constructor = () => new Tutorial.Defs.FadeOutInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.FadeOutInstruction> (x),
				type = typeof(President.Tutorial.Defs.FadeOutInstruction)
			};
			// Unlike its neighbours, id 929 gets a constructor that returns null instead of an
			// instance, so a caller invoking constructor for this id receives no object and has to
			// handle null. The list factory and type are still set, so a List of
			// FeatureInstruction can be built for this id.
			typeTable[929] = new ClassInfo {
				constructor = () => null,
				listConstructor = (x)=> new List<Tutorial.Defs.FeatureInstruction> (x),
				type = typeof(President.Tutorial.Defs.FeatureInstruction)
			};
			typeTable[930] = new ClassInfo {
				constructor = () => new Tutorial.Defs.LockFeatureInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.LockFeatureInstruction> (x),
				type = typeof(President.Tutorial.Defs.LockFeatureInstruction)
			};
			typeTable[931] = new ClassInfo {
				constructor = () => new Tutorial.Defs.UnlockFeatureInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.UnlockFeatureInstruction> (x),
				type = typeof(President.Tutorial.Defs.UnlockFeatureInstruction)
			};
			typeTable[932] = new ClassInfo {
				constructor = () => new Tutorial.Defs.LockAllFeatureInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.LockAllFeatureInstruction> (x),
				type = typeof(President.Tutorial.Defs.LockAllFeatureInstruction)
			};
			typeTable[933] = new ClassInfo {
				constructor = () => new Tutorial.Defs.UnlockAllFeatureInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.UnlockAllFeatureInstruction> (x),
				type = typeof(President.Tutorial.Defs.UnlockAllFeatureInstruction)
			};
			typeTable[934] = new ClassInfo {
				constructor = () => new Tutorial.Defs.SkipTutorialCompletedTargetBuildingInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.SkipTutorialCompletedTargetBuildingInstruction> (x),
				type = typeof(President.Tutorial.Defs.SkipTutorialCompletedTargetBuildingInstruction)
			};
			typeTable[935] = new ClassInfo {
				constructor = () => new Tutorial.Defs.SkipTutorialSoldoutTargetBuildingInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.SkipTutorialSoldoutTargetBuildingInstruction> (x),
				type = typeof(President.Tutorial.Defs.SkipTutorialSoldoutTargetBuildingInstruction)
			};
			typeTable[936] = new ClassInfo {
				constructor = () => new Tutorial.Defs.LimitPlotCustomInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.LimitPlotCustomInstruction> (x),
				type = typeof(President.Tutorial.Defs.LimitPlotCustomInstruction)
			};
			typeTable[937] = new ClassInfo {
				constructor = () => new Tutorial.Defs.FinishSessionInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.FinishSessionInstruction> (x),
				type = typeof(President.Tutorial.Defs.FinishSessionInstruction)
			};
			// From id 938 the class names drop the Instruction suffix, but the entries keep the
			// same three-part shape; only the id serves as the key.
			typeTable[938] = new ClassInfo {
				constructor = () => new Tutorial.Defs.FocusOnFingerPoint (),
				listConstructor = (x)=> new List<Tutorial.Defs.FocusOnFingerPoint> (x),
				type = typeof(President.Tutorial.Defs.FocusOnFingerPoint)
			};
			typeTable[939] = new ClassInfo {
				constructor = () => new Tutorial.Defs.HideFingerPoint (),
				listConstructor = (x)=> new List<Tutorial.Defs.HideFingerPoint> (x),
				type = typeof(President.Tutorial.Defs.HideFingerPoint)
			};
		}
		/// <summary>
		/// Registers ids 940 through 959, continuing directly after 939, the last id written by
		/// RegisterTypeTable46, again as twenty entries in ascending order. These ids do not
		/// collide with 920 to 939, so the two methods can run in either order with the same result
		/// for these forty ids.
		/// </summary>
		private static void RegisterTypeTable47()
		{
			typeTable[940] = new ClassInfo {
				constructor = () => new Tutorial.Defs.FocusEffectBuilding (),
				listConstructor = (x)=> new List<Tutorial.Defs.FocusEffectBuilding> (x),
				type = typeof(President.Tutorial.Defs.FocusEffectBuilding)
			};
			typeTable[941] = new ClassInfo {
				constructor = () => new Tutorial.Defs.EndFocusEffect (),
				listConstructor = (x)=> new List<Tutorial.Defs.EndFocusEffect> (x),
				type = typeof(President.Tutorial.Defs.EndFocusEffect)
			};
			typeTable[942] = new ClassInfo {
				constructor = () => new Tutorial.Defs.ForceCompletableInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.ForceCompletableInstruction> (x),
				type = typeof(President.Tutorial.Defs.ForceCompletableInstruction)
			};
			typeTable[943] = new ClassInfo {
				constructor = () => new Tutorial.Defs.ForceCollectableInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.ForceCollectableInstruction> (x),
				type = typeof(President.Tutorial.Defs.ForceCollectableInstruction)
			};
			typeTable[944] = new ClassInfo {
				constructor = () => new Tutorial.Defs.ForceBuyoutCompletableInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.ForceBuyoutCompletableInstruction> (x),
				type = typeof(President.Tutorial.Defs.ForceBuyoutCompletableInstruction)
			};
			// Lock and unlock pairs such as 945 and 946, 947 and 948, and 949 and 950 sit at
			// adjacent ids but are separate classes, each with its own factory; nothing in this
			// table links the two members of a pair.
			typeTable[945] = new ClassInfo {
				constructor = () => new Tutorial.Defs.LockGameUIInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.LockGameUIInstruction> (x),
				type = typeof(President.Tutorial.Defs.LockGameUIInstruction)
			};
			typeTable[946] = new ClassInfo {
				constructor = () => new Tutorial.Defs.UnlockGameUIInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.UnlockGameUIInstruction> (x),
				type = typeof(President.Tutorial.Defs.UnlockGameUIInstruction)
			};
			typeTable[947] = new ClassInfo {
				constructor = () => new Tutorial.Defs.LockGameUIInputInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.LockGameUIInputInstruction> (x),
				type = typeof(President.Tutorial.Defs.LockGameUIInputInstruction)
			};
			typeTable[948] = new ClassInfo {
				constructor = () => new Tutorial.Defs.UnlockGameUIInputInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.UnlockGameUIInputInstruction> (x),
				type = typeof(President.Tutorial.Defs.UnlockGameUIInputInstruction)
			};
			typeTable[949] = new ClassInfo {
				constructor = () => new Tutorial.Defs.LockGameUIElementInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.LockGameUIElementInstruction> (x),
				type = typeof(President.Tutorial.Defs.LockGameUIElementInstruction)
			};
			typeTable[950] = new ClassInfo {
				constructor = () => new Tutorial.Defs.UnlockGameUIElementInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.UnlockGameUIElementInstruction> (x),
				type = typeof(President.Tutorial.Defs.UnlockGameUIElementInstruction)
			};
			typeTable[951] = new ClassInfo {
				constructor = () => new Tutorial.Defs.SetPlotGameUIInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.SetPlotGameUIInstruction> (x),
				type = typeof(President.Tutorial.Defs.SetPlotGameUIInstruction)
			};
			typeTable[952] = new ClassInfo {
				constructor = () => new Tutorial.Defs.UnsetPlotGameUIInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.UnsetPlotGameUIInstruction> (x),
				type = typeof(President.Tutorial.Defs.UnsetPlotGameUIInstruction)
			};
			typeTable[953] = new ClassInfo {
				constructor = () => new Tutorial.Defs.ChangeUserName (),
				listConstructor = (x)=> new List<Tutorial.Defs.ChangeUserName> (x),
				type = typeof(President.Tutorial.Defs.ChangeUserName)
			};
			typeTable[954] = new ClassInfo {
				constructor = () => new Tutorial.Defs.ResetUserName (),
				listConstructor = (x)=> new List<Tutorial.Defs.ResetUserName> (x),
				type = typeof(President.Tutorial.Defs.ResetUserName)
			};
			// Ids are the only link between a number and a class. Moving LockPanelUISingle away
			// from 955, or swapping it with LockPanelUI at 956, would make any lookup of the old
			// id construct the other class.
			typeTable[955] = new ClassInfo {
				constructor = () => new Tutorial.Defs.LockPanelUISingle (),
				listConstructor = (x)=> new List<Tutorial.Defs.LockPanelUISingle> (x),
				type = typeof(President.Tutorial.Defs.LockPanelUISingle)
			};
			typeTable[956] = new ClassInfo {
				constructor = () => new Tutorial.Defs.LockPanelUI (),
				listConstructor = (x)=> new List<Tutorial.Defs.LockPanelUI> (x),
				type = typeof(President.Tutorial.Defs.LockPanelUI)
			};
			typeTable[957] = new ClassInfo {
				constructor = () => new Tutorial.Defs.UnLockPanelUI (),
				listConstructor = (x)=> new List<Tutorial.Defs.UnLockPanelUI> (x),
				type = typeof(President.Tutorial.Defs.UnLockPanelUI)
			};
			typeTable[958] = new ClassInfo {
				constructor = () => new Tutorial.Defs.ShowLevelUpPanel (),
				listConstructor = (x)=> new List<Tutorial.Defs.ShowLevelUpPanel> (x),
				type = typeof(President.Tutorial.Defs.ShowLevelUpPanel)
			};
			// Id 959 is the last entry and closes this range; neither method here adds an id of
			// 960 or above.
			typeTable[959] = new ClassInfo {
				constructor = () => new Tutorial.Defs.GoNextInstruction (),
				listConstructor = (x)=> new List<Tutorial.Defs.GoNextInstruction> (x),
				type = typeof(President.Tutorial.Defs.GoNextInstruction)
			};
		}
	}
}
