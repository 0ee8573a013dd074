/*
 * Plays the staff skill presentation for an invoking building as a game state. On enter it locks
 * the game UI and puts the facade into staff-effect mode, then StartEffect runs PlayEffect as a
 * coroutine whose finalizer fires onComplete, logs any error and returns to InGameState.
 * PlayEffect runs fixed phases in order: PreloadAssets loads the bust-up texture, each named
 * effect prefab and a stripped temporary copy of the building; PlayCutIn shows the cut-in;
 * PlayEffects places screen and use-building effects in the delay order parsed from the effect
 * names; PlayCoinEffects runs coin collection previews. Loaded assets, the temporary building and
 * the cut-in are kept in fields so LeaveImpl can release them whether or not the sequence
 * finished.
 */
#define LOG_ENABLED
#define ERROR_LOG_ENABLED
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using President.Grid;
using President.Common;

namespace President.App.MainStates
{
	public class StaffInvokeEffectState : PlayingState
	{
		/// <summary>
		/// Stores the context that EnterImpl and every coroutine read, and subscribes its
		/// callbacks, so it has to run before the state is entered.
		/// </summary>
		public void Set(SkillInvokeContext setData)
		{
			m_context = setData;
			onPrepare += setData.OnPrepare;
			onComplete += setData.OnComplete;
		}

		protected SkillInvokeContext m_context;

		Building m_baseBuilding;
		Building m_temporaryBuilding;
		readonly Dictionary<string, AssetHolder> m_useEffectAssets = new Dictionary<string, AssetHolder>();
		AssetHolder m_assetBustup;
		public Action onComplete;
		public Action onPrepare;
		SpecialistCutIn m_cutIn;

		protected override void EnterImpl()
		{
			m_baseBuilding = SingletonBehaviour<GridFacade>.Instance.Retrieve(m_context.invokeBuilding);
			// The UI lock and the facade's staff-effect mode are undone in LeaveImpl by Unlock and
			// StartNormal.
			gameUI.Lock();
			facade.StartStaffEffect();
			this.StartEffect();
		}

		protected override void LeaveImpl()
		{
			// Each loaded effect prefab is released under the same "default" key; entries still
			// null (a failed or unfinished load) are skipped.
			foreach (var a in m_useEffectAssets)
			{
				if (a.Value != null)
				{
					a.Value.RequestRelease("default");
				}
			}
			m_useEffectAssets.Clear();

			if (m_assetBustup != null)
			{
				m_assetBustup.RequestRelease("default");
				m_assetBustup = null;
			}

			// The temporary building and the cut-in can still exist here if the state is left
			// before the coroutines finish.
			if (m_temporaryBuilding != null)
			{
				UnityEngine.Object.Destroy(m_temporaryBuilding.gameObject);
				m_temporaryBuilding = null;
			}

			if (m_cutIn != null)
			{
				UnityEngine.Object.Destroy(m_cutIn.gameObject);
				m_cutIn = null;
			}

			gameUI.Unlock();

			if (facade != null)
			{
				facade.StartNormal();
			}
		}

		public void StartEffect()
		{
			// onPrepare runs synchronously before the sequence starts; onComplete runs in the
			// finalizer after the sequence ends or throws, just before the switch to InGameState.
			if (onPrepare != null)
			{onPrepare();}
			this.StartCoroutineWithFinalizer(
				this.PlayEffect()
				, (e) => {
					if(onComplete != null)
					{onComplete();}
					if(e != null)
					{Base.logger.Error("{0}", e);}
					Enter<InGameState>();
				}
			);
		}

		IEnumerator PlayEffect()
		{
			// Preloading has to finish first, because later phases index m_useEffectAssets and use
			// m_assetBustup and m_temporaryBuilding.
			yield return StartCoroutine(PreloadAssets());

			// A load that reported NullHolder leaves its entry null; the first such entry is
			// logged and the whole sequence ends without the cut-in or any effect, though the
			// finalizer still runs.
			foreach (var asset in m_useEffectAssets.Where(asset => asset.Value == null))
			{
				Debug.LogError("Load Filed! : " + asset.Key);
				yield break;
			}

			yield return StartCoroutine(PlayCutIn());

			// The skill effect plane is started before screen and coin effects are placed on it,
			// and PlayRemove closes it after the last phase.
			SingletonBehaviour<GridCamera>.Instance.ScreenEffect.SkillEffectPlane.Play();

			if (m_context.staff.useEffects != null)
			{
				yield return StartCoroutine(PlayEffects());
			}

			if (m_context.invokeBuilding.activeSkill.isEffectCoinFromTargetBuildings)
			{
				yield return StartCoroutine(PlayCoinEffects());
			}

			SingletonBehaviour<GridCamera>.Instance.ScreenEffect.SkillEffectPlane.PlayRemove();
		}

		IEnumerator PreloadAssets()
		{
			var characterImagePath = "CB_UI_Full_Chara03_A_001";
			// The fixed bust-up image is used only when the staff has no effectFileName.
			if(!string.IsNullOrEmpty(m_context.staff.effectFileName))
			{
				characterImagePath = m_context.staff.effectFileName;
			}
			SpriteRepresentation.SpecialistFull(characterImagePath).Load(a => {
				m_assetBustup = a;
			}, !ActiveSkillController.WAIT_LOAD_ASSET);
			// Polls once per frame until the load callback has stored the holder.
			while(m_assetBustup == null)
			{
				yield return new WaitForEndOfFrame();
			}

			if (m_context.staff.useEffects != null)
			{
				foreach(var e in m_context.staff.useEffects)
				{
					bool isError = false;
					// A null placeholder goes in first so the wait below can index the key.
					// Prefabs load one at a time, each waited on before the next starts.
					m_useEffectAssets.Add(e, null);
					var ef = e;
					Action<AssetHolder> loadCb = a => {
						if(a is NullHolder)
						{
							isError = true;
							return;
						}
						m_useEffectAssets[ef] = a;
					};
					SingletonBehaviour<AssetLoader>.Instance.LoadAsset(
						AssetLocation.PrefabBundle("Effects", e)
						, !ActiveSkillController.WAIT_LOAD_ASSET
						, loadCb
					);
					// Ends when the callback stores the holder or flags a NullHolder; in the
					// second case the entry stays null.
					while(m_useEffectAssets[e] == null && !isError)
					{
						yield return null;
					}
				}
			}

			// A separate building is built from the invoker's parameters, so the effects can be
			// attached to it without touching the placed building.
			var tbm = new TemporaryBuildingModel(m_context.invokeBuilding.buildingParam);
			m_temporaryBuilding = SingletonBehaviour<GridFacade>.Instance.CreateBuilding(tbm, BuildingConfig.External, false);

			//一時個体なので、AOE作成等を行わないようにコンポーネントを削除
			UnityEngine.Object.Destroy(m_temporaryBuilding.GetComponent<AreaEffectController>());
			UnityEngine.Object.Destroy(m_temporaryBuilding.GetComponent<FloatingPowerSupplyPresenter>());
			UnityEngine.Object.Destroy(m_temporaryBuilding.GetComponent<AreaEffectDisplayController>());
			UnityEngine.Object.Destroy(m_temporaryBuilding.GetComponent<CoinEffectController>());
			UnityEngine.Object.Destroy(m_temporaryBuilding.GetComponent<MovingConstPresenter>());
			UnityEngine.Object.Destroy(m_temporaryBuilding.GetComponent<AreaEffectAnimator>());
			UnityEngine.Object.Destroy(m_temporaryBuilding.BackBuildingViewController);

			// The building is shown only after its sprite has a collider.
			while(m_temporaryBuilding.sprite.Collider == null)
			{
				yield return new WaitForEndOfFrame();
			}
			m_temporaryBuilding.Show();
		}

		IEnumerator PlayCutIn()
		{
			// The cut-in is kept in m_cutIn so LeaveImpl can destroy it if the state ends while it
			// is still playing.
			var cutInObj = GameObject.Instantiate(UnityEngine.Resources.Load("Logo/SpecialistCutIn")) as GameObject;
			var cutIn = cutInObj.GetComponent<SpecialistCutIn>();
			m_cutIn = cutIn;
			cutIn.transform.parent = GameUI.Instance.Anchors.Center.transform;
			cutIn.transform.localPosition = Vector3.zero;
			cutIn.transform.localRotation = Quaternion.identity;
			cutIn.transform.localScale = Vector3.one;

			cutIn.Setup(m_context.invokeBuilding, m_context.staff, m_temporaryBuilding, (Texture2D)m_assetBustup.asset);

			while(!cutIn.IsComplete)
			{
				yield return new WaitForEndOfFrame();
			}

			UnityEngine.Object.Destroy(cutIn.gameObject);
			m_cutIn = null;
		}

		IEnumerator PlayEffects()
		{
			foreach(var asset in m_useEffectAssets.Where(a => a.Value == null))
			{
				Debug.LogError("Not load " + asset.Key);
			}


			// Groups come back sorted by their two-digit delay.
			var useEffectData = ParseUseEffects(m_context.staff.useEffects);
			if(useEffectData == null)
			{
				yield break;
			}

			SkillFXOption option = null;
			// The option is copied only when the staff defines one; otherwise CreateEffect
			// receives null.
			if (m_context.staff.option != null)
			{
				option = new SkillFXOption();
				option.start = m_context.staff.option.start;
				option.stay = m_context.staff.option.stay;
			}

			var screenEffects = new List<GameObject>();
			// The first pass plays only SCREEN entries. A group with key 30 waits 30 * 0.01 = 0.3
			// s before its effects, and because the waits run one after another, delays add up
			// across groups.
			foreach (var pair in useEffectData)
			{
				var effectInfos = pair.Value.Where(a => a.target == EffectInfo.Target.SCREEN).ToList();
				if (effectInfos.Count <= 0)
				{
					continue;
				}

				if (pair.Key >= 0)
				{
					yield return new WaitForSeconds(pair.Key * 0.01f);
				}

				foreach (var effect in effectInfos)
				{
					var asset = m_useEffectAssets[effect.effectName];
					var createCompleted = false;
					// screenEffects.Count is passed as the index, so successive screen effects get
					// 0, 1, 2 and so on; an effect that comes back null does not advance it.
					var effectObject = SkillFX.CreateEffect(asset, screenEffects.Count, option, () => createCompleted = true);
					while(!createCompleted)
					{
						yield return null;
					}

					if (effectObject == null)
					{
						continue;
					}

					effectObject.transform.parent = SingletonBehaviour<GridCamera>.Instance.ScreenEffect.SkillEffectPlane.transform;
					screenEffects.Add(effectObject);
					// An isWait entry holds the sequence for 3 s before its next effect.
					if (effect.isWait)
					{
						yield return new WaitForSeconds(3.0f);
					}
				}
			}

			// The second pass handles USE_BUILDING entries against the buildings from
			// ComputeAffectedBuildingModels.
			var useBuildings = ComputeAffectedBuildingModels(m_context.invokeBuilding, m_context.skillEntry.skill, m_context.skillEntry.level);
			foreach (var pair in useEffectData)
			{
				var effectInfos = pair.Value.Where(a => a.target == EffectInfo.Target.USE_BUILDING).ToList();
				if (effectInfos.Count <= 0)
				{
					continue;
				}

				if (pair.Key >= 0)
				{
					yield return new WaitForSeconds(pair.Key * 0.01f);
				}

				foreach (var effect in effectInfos)
				{
					var asset = m_useEffectAssets[effect.effectName];
					var lengthDiff = 2.88f;
					Vector3 pos;
					// Spread branch, taken when there are more affected buildings than entries in
					// this group. Example: base mapX 200, targets at 200 and 600, so leftX = 0 and
					// rightX = 4; pos.x starts at 2 − 2.88 = −0.88, and count = (int)(4 + 2.88 −
					// 0) = 6 copies.
					if (useBuildings.Skip(effectInfos.Count).Any())
					{
						var leftX = ((float)useBuildings.Select(b => b.mapX).Min() - m_baseBuilding.model.mapX) / 100.0f;
						var rightX = ((float)useBuildings.Select(b => b.mapX).Max() - m_baseBuilding.model.mapX) / 100.0f;
						pos = new Vector3(((leftX + rightX) * 0.5f) - lengthDiff, 0, 0);

						var count = (int)(rightX + lengthDiff - leftX);
						for (var i = 0; i < count; i++)
						{
							var createCompleted = false;
							var effectObject = SkillFX.CreateEffect(asset, 0, option, () => createCompleted = true);
							while(!createCompleted)
							{
								yield return null;
							}

							if (effectObject == null)
							{
								continue;
							}

							// Copies are parented to the temporary building and step 1 unit right
							// each; this branch continues without the isWait pause.
							effectObject.transform.parent = m_temporaryBuilding.transform;
							effectObject.transform.localPosition = pos;
							pos.x += 1;
						}

						continue;
					}

					// Otherwise one effect is placed at the invoking building's own offset, and
					// only if that building appears in the list.
					var index = useBuildings.FindIndex(b => b.mapX == m_context.invokeBuilding.mapX && b.mapY == m_context.invokeBuilding.mapY);
					if (index <= -1)
					{
						continue;
					}

					// The index is offset by the number of screen effects placed, so it continues
					// after the screen indices.
					var useBuildingIndex = index + screenEffects.Count;
					pos = new Vector3((useBuildings[index].mapX - m_baseBuilding.model.mapX) / 100.0f - lengthDiff, 0, 0);
					var createCompleted2 = false;
					var effectObject2 = SkillFX.CreateEffect(asset, useBuildingIndex, option, () => createCompleted2 = true);
					while(!createCompleted2)
					{
						yield return null;
					}

					if (effectObject2 == null)
					{
						continue;
					}

					effectObject2.transform.parent = m_baseBuilding.transform;
					effectObject2.transform.localPosition = pos;
					if (effect.isWait)
					{
						yield return new WaitForSeconds(3.0f);
					}
				}
			}
		}

		static IDictionary<int, List<EffectInfo>> ParseUseEffects(IEnumerable<string> effects)
		{
			// A SortedDictionary, so callers iterate groups by ascending delay.
			var useEffectData = new SortedDictionary<int, List<EffectInfo>>();
			foreach (var effect in effects)
			{
				var key = effect;
				// For names containing ".", only the text before the first "." is parsed, but
				// the full name is kept as effectName.
				if (key.IndexOf(".", StringComparison.Ordinal) != -1)
				{
					key = key.Split(new []{"."}, StringSplitOptions.None)[0];
				}

				var info = new EffectInfo {effectName = effect};
				// Each key must end with a six-character suffix: two delay digits, a target tag
				// and a wait tag. For example, "fx_12_s_n" gives wait "_n" (no pause), target "_s"
				// (SCREEN) and delay 12. Names with an unknown tag or a non-numeric delay are
				// skipped.
				var isWaitKey = key.Substring(key.Length - 2, 2);
				switch (isWaitKey)
				{
					case "_s":
						info.isWait = true;
						break;
					case "_n":
						info.isWait = false;
						break;
					default:
						continue;
				}

				var targetKey = key.Substring(key.Length - 4, 2);
				switch (targetKey)
				{
					case "_s":
						info.target = EffectInfo.Target.SCREEN;
						break;
					case "_u":
						info.target = EffectInfo.Target.USE_BUILDING;
						break;
					case "_t":
						info.target = EffectInfo.Target.TARGET_BUILDING;
						break;
					case "_m":
						info.target = EffectInfo.Target.MOVE_USE_TO_TARGET;
						break;
					default:
						continue;
				}

				var delaySecond = key.Substring(key.Length - 6, 2);
				int v;
				if (!int.TryParse(delaySecond, out v))
				{
					continue;
				}

				// Entries that share a delay end up in the same list, in input order.
				if (!useEffectData.ContainsKey(v))
				{
					useEffectData.Add(v, new List<EffectInfo>());
				}

				useEffectData[v].Add(info);
			}

			return useEffectData;
		}

		IEnumerator PlayCoinEffects()
		{
			var effectCount = 0;
			// Each StaffEffectTotalCollectCoin is played in turn, and its previews finish before
			// the next one starts.
			foreach (var combinedEffect in m_context.invokeBuilding.staffCombinedEffect.Where(e => e is StaffEffectTotalCollectCoin))
			{
				var staffEffect = (StaffEffectTotalCollectCoin)combinedEffect;
				var dontPlay = false;
				// The loop below waits until the callback sets dontPlay.
				CoinEffectController.PlayCollectEffect(staffEffect, SingletonBehaviour<GridCamera>.Instance.ScreenEffect.SkillEffectPlane, 0,() => dontPlay = true);
				while (!dontPlay)
				{
					yield return null;
				}

				var effectProvideCoinInfo = staffEffect.effectProvideCoinInfos;
				// One preview per providing building, starting from its world position with z set
				// to 0. Indices continue across combined effects through effectCount + i, and a
				// frame passes between each.
				for (var i = 0; i < effectProvideCoinInfo.Count; ++i)
				{
					var effect = effectProvideCoinInfo[i];
					var baseBuilding = SingletonBehaviour<GridFacade>.Instance.Retrieve(effect.building);
					var position = baseBuilding.transform.position;
					position = new Vector3(position.x, position.y, 0);
					CoinEffectController.PlayCollectEffect(effect, staffEffect.coinSupply, SingletonBehaviour<GridCamera>.Instance.ScreenEffect.SkillEffectPlane, effectCount + i, position);
					yield return null;
				}

				effectCount += effectProvideCoinInfo.Count;
				// Polls every frame. Previews with previewFinish set are destroyed on each pass,
				// and the loop ends only when every preview is both isFinished and previewFinish.
				while (true)
				{
					var c = true;
					for (var i = 0; i < effectProvideCoinInfo.Count; ++i)
					{
						if (!effectProvideCoinInfo[i].previewEffect.isFinished)
						{
							c = false;
						}

						if (!effectProvideCoinInfo[i].previewEffect.previewFinish)
						{
							c = false;
							continue;
						}

						Destroy(effectProvideCoinInfo[i].previewEffect);
					}

					if (c)
					{
						break;
					}

					yield return null;
				}

				// It then waits until no preview that is still present is unfinished, and clears
				// the infos so they are not played again.
				while (staffEffect.effectProvideCoinInfos
						.Any(info => info.previewEffect != null && !info.previewEffect.isFinished))
				{
					yield return null;
				}

				staffEffect.effectProvideCoinInfos.Clear();
			}
		}

		/// <summary>
		/// The buildings the skill acts on, for placing the use-building effects: the targets the
		/// skill chose when it was invoked (kept in the context), or the invoker itself for a
		/// skill without targets.
		/// </summary>
		List<Models.BuildingModel> ComputeAffectedBuildingModels(Models.BuildingModel invoker, Models.Defs.BuildingActiveSkill skill, int level)
		{
			if (m_context.targetBuildings.IsNullOrEmpty())
			{
				return new List<Models.BuildingModel> { invoker };
			}
			return m_context.targetBuildings.ToList();
		}

		class EffectInfo
		{
			public enum Target
			{
				/// <summary>
				/// PlayEffects places only SCREEN and USE_BUILDING entries; the other targets are
				/// parsed and grouped but not played.
				/// </summary>
				SCREEN
				, USE_BUILDING
				, TARGET_BUILDING
				, MOVE_USE_TO_TARGET
			}

			public string effectName = string.Empty;
			public Target target;
			public bool isWait;
		}
	}
}
