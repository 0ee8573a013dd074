/*
 * Links a locked UI element to the mission that unlocks it, and answers whether a user may use
 * that element. GameUIElementIndexer stores one trigger per element, in an array slot taken from
 * the element's enum value. IsUnlockGUIElement checks in order: whether any trigger exists,
 * whether a session exists, the tutorial gate, the session's cached lock list, and finally whether
 * the mission is completed. Once that mission is found completed, it removes the element from the
 * cache.
 */
namespace President.Models.Defs
{
	using System.Collections.Generic;
	using System.Linq;
	using System;
	using Tutorial;

	/// <summary>
	/// GUIの解除
	/// </summary>
	[StaticSerializable]
	public class OpenUITriggerDef : Def<OpenUITriggerDef>, IStaticSerializable {
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

		/// <summary>
		/// 解放クエストId
		/// </summary>
		[SerializableField("missionId", desc: "解放するためのクエストId")]
		protected Def<MissionDef>.Ref m_missionId;

		/// <summary>
		/// <see cref="m_missionId"/> のプロパティ。
		/// </summary>
		public MissionDef missionId{
			get{ return this.m_missionId.Value; }
		}

		/// <summary>
		/// ロックするUI
		/// </summary>
		[SerializableField("type", desc: "ロックするUI")]
		protected GameUIElement.Behaviour m_lockUI;

		/// <summary>
		/// <see cref="m_lockUI"/> のプロパティ。
		/// </summary>
		public GameUIElement.Behaviour lockUI{
			get{ return m_lockUI; }
		}

		/// <summary>
		/// indexerから直接取得
		/// </summary>
		public static OpenUITriggerDef Get(GameUIElement.Behaviour index)
		{
			return Def<OpenUITriggerDef>.Indexer<GameUIElementIndexer> ().Get (index);
		}
	}

	class GameUIElementIndexer : Indexer<OpenUITriggerDef>
	{
		/// <summary>
		/// Slots are indexed by the lock UI's integer value, so values of 46 or more throw
		/// IndexOutOfRangeException. A later def with the same lock UI overwrites the slot, and
		/// removing any def with that lock UI clears it.
		/// </summary>
		OpenUITriggerDef[] m_array = new OpenUITriggerDef[46];

		public override void OnRemoveElement (OpenUITriggerDef o)
		{
			m_array [(int)o.lockUI] = null;
		}
		public override void OnAddElement (OpenUITriggerDef o)
		{
			m_array [(int)o.lockUI] = o;
		}

		public OpenUITriggerDef Get(GameUIElement.Behaviour index)
		{
			return m_array [(int)index];
		}
	}

	static class OpenUITriggerDefExtensions
	{
		/// <summary>
		/// GUIを解禁するクエストかどうか
		/// </summary>
		public static bool IsUnlockGUI(this MissionDef mission)
		{
			var openGUIs = Def<OpenUITriggerDef>.GetAll();
			// Scans every trigger on each call.
			return openGUIs.Any (x => x.missionId == mission);
		}

		public static bool IsUnlockGUIElement(this UserModel user, GameUIElement.Behaviour behaviour)
		{
			var openGUI = OpenUITriggerDef.Get (behaviour);
			// An element with no trigger is never locked.
			if (openGUI == null) {
				return true;
			}

			if (user.session != null) {
				if( !IsClearedTutorial( user, behaviour ) ){
					return false;
				}

				var cachedLockUIs = user.session.lockUIs;
				var isUpdated = cachedLockUIs.Contains (behaviour);
				// Behaviours not in the session's lock list count as unlocked.
				if (!isUpdated) {
					return true;
				}

				MissionModel mission = null;
				user.missions.missionsAll.TryGetValue (openGUI.missionId.id, out mission);
				if (mission == null) {
					return false;
				}

				// Removing the behaviour lets later calls return true before reaching the mission
				// lookup.
				if (mission.completed) {
					cachedLockUIs.Remove (behaviour);
					return true;
				}

				return false;
			}
			return false;
		}

		static bool IsClearedTutorial( UserModel user, GameUIElement.Behaviour behaviour ){
			// Finishing the TUTORIAL_PVP_UNLOCK_INSTRUCTION scene allows PvP. Otherwise, while
			// TUTORIAL_OPEN_PVP_INSTRUCTION is unfinished and not the current scene, PvP stays
			// locked. Scenes are found by name, and a check is skipped when its scene is absent.
			if (behaviour == GameUIElement.Behaviour.BTN_PVP) {
				// PvPの説明

				var tutorialPvpUnlockInstruction = Def<SceneDef>.GetAll ().FirstOrDefault (x => x.name == "TUTORIAL_PVP_UNLOCK_INSTRUCTION" );
				if (tutorialPvpUnlockInstruction != null && tutorialPvpUnlockInstruction.IsFinish (user)) {
					// 解禁のチュートリアルを終了したのであればOK
					return true;
				}

				var tutorialOpenPvpInstruction = Def<SceneDef>.GetAll ().FirstOrDefault (x => x.name == "TUTORIAL_OPEN_PVP_INSTRUCTION" );
				if (tutorialOpenPvpInstruction != null && !tutorialOpenPvpInstruction.IsFinish (user)) {
					if (!TutorialController.Instance.IsCurrentScene (tutorialOpenPvpInstruction)) {
						return false;
					}
				}
			}

			// The same rule applies to map and ranking, using the travel tutorial scene.
			if (behaviour == GameUIElement.Behaviour.BTN_MAP || behaviour == GameUIElement.Behaviour.BTN_RANKING ) {
				var tutorialTravelInstruction = Def<SceneDef>.GetAll ().FirstOrDefault (x => x.name == "TUTORIAL_TRAVEL_INSTRUCTION" );
				if (tutorialTravelInstruction != null && !tutorialTravelInstruction.IsFinish (user)) {
					if (!TutorialController.Instance.IsCurrentScene (tutorialTravelInstruction)) {
						return false;
					}
				}
				return true;
			}

			return true;
		}
	}
}
