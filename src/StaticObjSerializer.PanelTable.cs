/*
 * Fills forty consecutive slots, 960 through 999, of the shared static typeTable with ClassInfo
 * records, one tutorial instruction type per slot. Each record holds three things: a parameterless
 * delegate that builds a new instance, a delegate that builds an empty typed List for a requested
 * capacity, and the Type itself. With these, code that holds only the integer key can create
 * objects or lists of that type. RegisterTypeTable48 covers 960 to 979 and RegisterTypeTable49
 * covers 980 to 999. Neither method reads the table, so they can run in either order, but both
 * must run before any lookup of these keys. Slot 981 is the only one whose instance delegate
 * returns null.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace President
{
	public partial class StaticObjSerializer
	{
		/// <summary>
		/// Writes twenty entries, keys 960 to 979, in ascending order with no gaps or repeats. Each
		/// assignment replaces whatever that key held, so calling the method a second time just
		/// rebuilds equivalent records.
		/// </summary>
		private static void RegisterTypeTable48()
		{
			// The key is the only link between an integer and its type. Renumbering an entry
			// changes which type that integer yields for every lookup through typeTable. Reusing a
			// key that another entry already holds would silently replace that other entry.
			StaticObjSerializer.typeTable[960] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.GridFacadeNormalInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.GridFacadeNormalInstruction>(x)),
				type = typeof(Tutorial.Defs.GridFacadeNormalInstruction)
			};
			// listConstructor takes a capacity, not a count. Calling it with 4 returns a
			// List<WaitForGridFacadeNormalInstruction> whose Count is 0 and whose Capacity is 4,
			// so the caller still adds the elements. A negative value makes the List constructor
			// throw ArgumentOutOfRangeException.
			StaticObjSerializer.typeTable[961] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.WaitForGridFacadeNormalInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.WaitForGridFacadeNormalInstruction>(x)),
				type = typeof(Tutorial.Defs.WaitForGridFacadeNormalInstruction)
			};
			StaticObjSerializer.typeTable[962] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.WaitForGridFacadePlotInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.WaitForGridFacadePlotInstruction>(x)),
				type = typeof(Tutorial.Defs.WaitForGridFacadePlotInstruction)
			};
			StaticObjSerializer.typeTable[963] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.CreateHuntCatInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.CreateHuntCatInstruction>(x)),
				type = typeof(Tutorial.Defs.CreateHuntCatInstruction)
			};
			StaticObjSerializer.typeTable[964] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.InputNameInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.InputNameInstruction>(x)),
				type = typeof(Tutorial.Defs.InputNameInstruction)
			};
			StaticObjSerializer.typeTable[965] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.StopLevelUpInstructions()),
				listConstructor = ((int x) => new List<Tutorial.Defs.StopLevelUpInstructions>(x)),
				type = typeof(Tutorial.Defs.StopLevelUpInstructions)
			};
			StaticObjSerializer.typeTable[966] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.OpenLevelUpInstructions()),
				listConstructor = ((int x) => new List<Tutorial.Defs.OpenLevelUpInstructions>(x)),
				type = typeof(Tutorial.Defs.OpenLevelUpInstructions)
			};
			StaticObjSerializer.typeTable[967] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.UnLockInfoBtnInstructions()),
				listConstructor = ((int x) => new List<Tutorial.Defs.UnLockInfoBtnInstructions>(x)),
				type = typeof(Tutorial.Defs.UnLockInfoBtnInstructions)
			};
			// In every entry here except 981, the constructor, listConstructor and type all name
			// the same class. An object built through this slot therefore has exactly the Type the
			// record stores.
			StaticObjSerializer.typeTable[968] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.MessageInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.MessageInstruction>(x)),
				type = typeof(Tutorial.Defs.MessageInstruction)
			};
			StaticObjSerializer.typeTable[969] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.HideMessageInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.HideMessageInstruction>(x)),
				type = typeof(Tutorial.Defs.HideMessageInstruction)
			};
			StaticObjSerializer.typeTable[970] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.ProcessCustomMessagesInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.ProcessCustomMessagesInstruction>(x)),
				type = typeof(Tutorial.Defs.ProcessCustomMessagesInstruction)
			};
			StaticObjSerializer.typeTable[971] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.MissionStartInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.MissionStartInstruction>(x)),
				type = typeof(Tutorial.Defs.MissionStartInstruction)
			};
			StaticObjSerializer.typeTable[972] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.MissionFinishInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.MissionFinishInstruction>(x)),
				type = typeof(Tutorial.Defs.MissionFinishInstruction)
			};
			// MobInstruction at 973 and AddMobInstruction and RemoveMobInstruction at 974 and 975
			// each get their own key. A record names exactly one class, so nothing in the table
			// relates one entry to another.
			StaticObjSerializer.typeTable[973] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.MobInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.MobInstruction>(x)),
				type = typeof(Tutorial.Defs.MobInstruction)
			};
			StaticObjSerializer.typeTable[974] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.AddMobInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.AddMobInstruction>(x)),
				type = typeof(Tutorial.Defs.AddMobInstruction)
			};
			StaticObjSerializer.typeTable[975] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.RemoveMobInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.RemoveMobInstruction>(x)),
				type = typeof(Tutorial.Defs.RemoveMobInstruction)
			};
			StaticObjSerializer.typeTable[976] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.MobTapRewardEffectInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.MobTapRewardEffectInstruction>(x)),
				type = typeof(Tutorial.Defs.MobTapRewardEffectInstruction)
			};
			StaticObjSerializer.typeTable[977] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.WaitForMobBalloon()),
				listConstructor = ((int x) => new List<Tutorial.Defs.WaitForMobBalloon>(x)),
				type = typeof(Tutorial.Defs.WaitForMobBalloon)
			};
			StaticObjSerializer.typeTable[978] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.WaitForCloseMobBalloon()),
				listConstructor = ((int x) => new List<Tutorial.Defs.WaitForCloseMobBalloon>(x)),
				type = typeof(Tutorial.Defs.WaitForCloseMobBalloon)
			};
			// Key 979 is the last slot this method fills, and the run continues at 980 in
			// RegisterTypeTable49. Adding a type here without shifting the next method's keys
			// would collide with 980.
			StaticObjSerializer.typeTable[979] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.NothingInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.NothingInstruction>(x)),
				type = typeof(Tutorial.Defs.NothingInstruction)
			};
		}

		/// <summary>
		/// Writes twenty entries, keys 980 to 999, continuing straight on from RegisterTypeTable48.
		/// It depends on nothing that method sets, because the two write disjoint keys.
		/// </summary>
		private static void RegisterTypeTable49()
		{
			StaticObjSerializer.typeTable[980] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.NpcBuildInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.NpcBuildInstruction>(x)),
				type = typeof(Tutorial.Defs.NpcBuildInstruction)
			};
			// For key 981 the instance delegate returns null instead of a PanelInstruction, so any
			// caller creating an object through this slot gets null and must not dereference it.
			// The list delegate and the Type are still real: a List<PanelInstruction> of any
			// capacity can be made, and the Type still identifies PanelInstruction.
			StaticObjSerializer.typeTable[981] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => null),
				listConstructor = ((int x) => new List<Tutorial.Defs.PanelInstruction>(x)),
				type = typeof(Tutorial.Defs.PanelInstruction)
			};
			// Constructor delegates take no arguments, so each type registered here is built
			// through its parameterless constructor. Any field values must be set on the returned
			// object afterwards.
			StaticObjSerializer.typeTable[982] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.WaitForPanelShowInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.WaitForPanelShowInstruction>(x)),
				type = typeof(Tutorial.Defs.WaitForPanelShowInstruction)
			};
			StaticObjSerializer.typeTable[983] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.WaitForPanelHideInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.WaitForPanelHideInstruction>(x)),
				type = typeof(Tutorial.Defs.WaitForPanelHideInstruction)
			};
			StaticObjSerializer.typeTable[984] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.SwitchPanelActiveInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.SwitchPanelActiveInstruction>(x)),
				type = typeof(Tutorial.Defs.SwitchPanelActiveInstruction)
			};
			StaticObjSerializer.typeTable[985] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.ShowPanelInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.ShowPanelInstruction>(x)),
				type = typeof(Tutorial.Defs.ShowPanelInstruction)
			};
			// The capacity passed to listConstructor only sizes the backing storage. Passing 0
			// gives a valid empty list that grows as elements are added.
			StaticObjSerializer.typeTable[986] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.ShowEventWebViewInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.ShowEventWebViewInstruction>(x)),
				type = typeof(Tutorial.Defs.ShowEventWebViewInstruction)
			};
			StaticObjSerializer.typeTable[987] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.ShowMissionPanelInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.ShowMissionPanelInstruction>(x)),
				type = typeof(Tutorial.Defs.ShowMissionPanelInstruction)
			};
			StaticObjSerializer.typeTable[988] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.ShowBuildPanelInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.ShowBuildPanelInstruction>(x)),
				type = typeof(Tutorial.Defs.ShowBuildPanelInstruction)
			};
			StaticObjSerializer.typeTable[989] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.HidePanelInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.HidePanelInstruction>(x)),
				type = typeof(Tutorial.Defs.HidePanelInstruction)
			};
			// All three members of a record must name the same class. Editing only one of them,
			// say type, leaves a record whose created objects and lists no longer match the Type
			// it reports.
			StaticObjSerializer.typeTable[990] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.CrystalAddInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.CrystalAddInstruction>(x)),
				type = typeof(Tutorial.Defs.CrystalAddInstruction)
			};
			StaticObjSerializer.typeTable[991] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.PriceAddInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.PriceAddInstruction>(x)),
				type = typeof(Tutorial.Defs.PriceAddInstruction)
			};
			StaticObjSerializer.typeTable[992] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.ItemAddInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.ItemAddInstruction>(x)),
				type = typeof(Tutorial.Defs.ItemAddInstruction)
			};
			StaticObjSerializer.typeTable[993] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.AddStorePriceInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.AddStorePriceInstruction>(x)),
				type = typeof(Tutorial.Defs.AddStorePriceInstruction)
			};
			StaticObjSerializer.typeTable[994] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.PopulationAddInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.PopulationAddInstruction>(x)),
				type = typeof(Tutorial.Defs.PopulationAddInstruction)
			};
			StaticObjSerializer.typeTable[995] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.ResetFistforwardPeopleInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.ResetFistforwardPeopleInstruction>(x)),
				type = typeof(Tutorial.Defs.ResetFistforwardPeopleInstruction)
			};
			// Each call to this delegate returns a new, separate instance, because nothing in the
			// record caches or shares objects between calls.
			StaticObjSerializer.typeTable[996] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.PreDownloadInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.PreDownloadInstruction>(x)),
				type = typeof(Tutorial.Defs.PreDownloadInstruction)
			};
			StaticObjSerializer.typeTable[997] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.PreDownloadGachaInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.PreDownloadGachaInstruction>(x)),
				type = typeof(Tutorial.Defs.PreDownloadGachaInstruction)
			};
			StaticObjSerializer.typeTable[998] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.PreDownloadBuildingInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.PreDownloadBuildingInstruction>(x)),
				type = typeof(Tutorial.Defs.PreDownloadBuildingInstruction)
			};
			// Key 999 is the highest key these two methods write. If typeTable has a fixed size,
			// it needs at least 1000 slots for this write to succeed.
			StaticObjSerializer.typeTable[999] = new StaticObjSerializer.ClassInfo
			{
				constructor = (() => new Tutorial.Defs.PreDownloadBuildingIconInstruction()),
				listConstructor = ((int x) => new List<Tutorial.Defs.PreDownloadBuildingIconInstruction>(x)),
				type = typeof(Tutorial.Defs.PreDownloadBuildingIconInstruction)
			};
		}
	}
}
