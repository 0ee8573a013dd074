/*
 * Plays a staff skill's activation presentation on a throwaway component that removes itself when
 * done. Create attaches the component under a parent. StartEffect stores the context, subscribes
 * its callbacks and resolves the invoking building. StartEffectImpl then fires onPrepare and runs
 * PlayEffect. PlayEffect preloads assets and a temporary display building, may show an
 * input-locked cut-in, may move the camera, and then plays the staff's effects and coin effects. A
 * finalizer restores input, reports completion, marks the session dirty and destroys the object,
 * and OnDestroy then releases everything still held.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.Models;
using President.Tweening;
using President.Grid;
using President.Common;
using President.Models.Defs;


namespace President.App.MainStates
{
	public partial class StaffEffectInvoker : MonoBehaviour
	{
		protected SkillInvokeContext m_context;
		private readonly Dictionary<string, AssetHolder> m_useEffectAssets = new Dictionary<string, AssetHolder>();
		private readonly List<SkillType> m_addAreaEffectIdentifier = new List<SkillType>() {SkillType.IMMEDIATELY_COMPLETE_AREA_BUILDINGS, SkillType.IMMEDIATELY_COMPLETE_BUILDINGS };

		private UserModel m_buildingOwner;
		private Building m_baseBuilding;
		private Building m_temporaryBuilding;	// 3D用一時建物
		private AssetHolder m_assetBustup;		// バストアップ画像
		public Action onComplete;
		public Action onPrepare;

		private SpecialistCutIn m_cutIn;
		private bool m_inputLocked;

		/// <summary>
		/// 特技発動演出を作成して挿入する
		/// </summary>
		static public StaffEffectInvoker Create(Transform parent)
		{
			var go = new GameObject("StaffEffectInvoker");
			go.transform.parent = parent;
			return go.AddComponent<StaffEffectInvoker>();
		}

		/// <summary>
		/// 特技発動演出を開始する
		/// </summary>
		public void StartEffect(SkillInvokeContext setData)
		{
			m_context = setData;
			// Both callbacks are added with +=, so each StartEffect call on the same instance
			// subscribes them again; they fire in StartEffectImpl and in its finalizer.
			this.onPrepare += setData.OnPrepare;
			this.onComplete += setData.OnComplete;
			m_baseBuilding = GridFacade.Instance.Retrieve(m_context.invokeBuilding);
			m_buildingOwner = m_baseBuilding.SearchOwnerUserModel();
			StartEffectImpl();
		}

		public void OnDestroy()
		{
			// An entry whose load failed keeps its null placeholder from PreloadAssets, so only
			// non-null holders are released.
			foreach (var kvp in m_useEffectAssets)
			{
				if (kvp.Value != null)
				{
					kvp.Value.RequestRelease("default");
				}
			}
			m_useEffectAssets.Clear();

			// 画面全体のエフェクトをここで始末
			GridCamera.Instance.ScreenEffect.SkillEffectPlane.PlayRemove();

			// テクスチャがリリースされないので、ここで開放しておく
			if (m_assetBustup != null)
			{
				m_assetBustup.RequestRelease("default");
				m_assetBustup = null;
			}

			// 一時建物はObjectの後始末に入らないと掴まってエラーが残る(仕様)
			if (m_temporaryBuilding != null)
			{
				Destroy(m_temporaryBuilding.gameObject);
				m_temporaryBuilding = null;
			}

			// 特技実行演出のカットインを始末しないと掴まって残る
			if (m_cutIn != null)
			{
				Destroy(m_cutIn.gameObject);
				m_cutIn = null;
			}
		}

		public void StartEffectImpl()
		{
			if (this.onPrepare != null)
			{
				this.onPrepare();
			}

			// The finalizer runs when PlayEffect ends or fails, with e non-null on failure. If the
			// failure falls between Lock and Unlock in the cut-in step, the m_inputLocked check
			// still unlocks input. Destroying the gameObject here is what triggers OnDestroy's
			// cleanup.
			this.StartCoroutineWithFinalizer( 
                PlayEffect()
			    ,
			    e => {
                    if (m_inputLocked)
                    {
                        m_inputLocked = false;
                        GameUI.Instance.Unlock();
                    }
                    if (this.onComplete != null)
					    this.onComplete();
                    if (e != null)
					Logger.EditorLog(e.ToString());

                    Session.current.SetDirty();
				    Destroy(gameObject);
                }
			);
		}

		private IEnumerator PlayEffect()
		{
			yield return StartCoroutine(PreloadAssets());

			// The first effect left null stops the whole presentation. The finalizer still runs,
			// so callbacks fire and the object is destroyed.
			foreach (var asset in this.m_useEffectAssets.Where(asset => asset.Value == null))
			{
				Debug.LogError("Load Filed! : " + asset.Key);
				yield break;
			}

			// While the cut-in plays, input is locked and the grid and layers switch to effect
			// mode. Both are put back before the camera step.
			if (m_context.showCutInEffect)
			{
				GameUI.Instance.Lock();
				m_inputLocked = true;
				GridFacade.Instance.StartStaffEffect();

				LayerManager.Instance.InitialEffectMode();
				yield return StartCoroutine(PlayCutIn());
				GridCamera.Instance.ScreenEffect.SkillEffectPlane.Play();
				LayerManager.Instance.NormalMode();
				GridFacade.Instance.StartNormal();
				m_inputLocked = false;
				GameUI.Instance.Unlock();
			}

			// カメラ移動
			if (m_context.cameraTime > 0f)
			{
				GridCamera.Instance.MoveToGrid(m_context.cameraPos, m_context.cameraTime, Methods.easeOutQuad);
				// Waiting for exactly cameraTime means the effects start only after the camera has
				// arrived; a time of zero skips both the move and the wait.
				yield return new WaitForSeconds(m_context.cameraTime);
			}

			if (m_context.staff.useEffects != null)
			{
				yield return StartCoroutine(this.PlayEffects());
			}

			// コイン収集エフェクトを再生する
			{
				// Coin effects play only when the building's active skill asks for them and the
				// context carries a reward.
				var targetBuilding = m_context.invokeBuilding.activeSkill;
				if (targetBuilding != null && targetBuilding.isEffectCoinFromTargetBuildings && m_context.coinReward != null)
				{
					yield return StartCoroutine(PlayCoinEffects());
				}
			}
			// 画面全体のエフェクト
			GridCamera.Instance.ScreenEffect.SkillEffectPlane.PlayRemove();
		}

		private IEnumerator PreloadAssets()
		{
			// This default bust-up image is used whenever the staff's effectFileName is null or
			// empty.
			string characterImagePath = "CB_UI_Full_Chara03_A_001";
			if (!string.IsNullOrEmpty(m_context.staff.effectFileName))
			{
				characterImagePath = m_context.staff.effectFileName;
			}

			// 半身像読み込み
			SpriteRepresentation.SpecialistFull(characterImagePath).Load(
				a => m_assetBustup = a, false
			);

			// The load callback assigns m_assetBustup asynchronously, so this polls each frame
			// until it is set.
			while (m_assetBustup == null)
			{
				yield return new WaitForEndOfFrame();
			}

			// 他のエフェクト読み込み
			foreach (var effect in m_context.staff.useEffects ?? Enumerable.Empty<string>())
			{
				bool isError = false;

				// A null placeholder lets the wait loop below poll for the result. Dictionary.Add
				// throws on a duplicate name, so an effect listed twice fails the preload.
				this.m_useEffectAssets.Add(effect, default(AssetHolder));

				// A per-iteration copy is captured by the callback closure.
				var e = effect;

				Action<AssetHolder> onLoaded = asset =>
				{
					// A NullHolder marks a failed load: the entry stays null and PlayEffect later
					// aborts on it.
					if (asset is NullHolder)
					{
						isError = true;
					}
					else
					{
						this.m_useEffectAssets[e] = asset;
					}
				};
				SingletonBehaviour<AssetLoader>.Instance.LoadAsset(
					AssetLocation.PrefabBundle("Effects", e)
					, onLoaded
				);


				// ロード完了するまで待つ
				while (m_useEffectAssets[effect] == null && isError == false)
				{
					yield return null;
				}
			}


			// The temporary building is built from the invoking building's parameters and handed
			// to the cut-in for display.
			var tbm = new TemporaryBuildingModel(m_context.invokeBuilding.buildingParam);
			m_temporaryBuilding =
				GridFacade.Instance.CreateBuilding(
					tbm
					, BuildingConfig.External
					, false
				);
			// これ以上ゲームの動作に影響させないようにする
			Destroy(m_temporaryBuilding.GetComponent<AreaEffectController>());
			Destroy(m_temporaryBuilding.GetComponent<FloatingPowerSupplyPresenter>());
			Destroy(m_temporaryBuilding.GetComponent<AreaEffectDisplayController>());
			Destroy(m_temporaryBuilding.GetComponent<CoinEffectController>());
			Destroy(m_temporaryBuilding.GetComponent<MovingConstPresenter>());
			Destroy(m_temporaryBuilding.GetComponent<AreaEffectAnimator>());
			Destroy(m_temporaryBuilding.BackBuildingViewController);

			// Show is delayed until the sprite's collider exists.
			while (m_temporaryBuilding.sprite.Collider == null)
			{
				yield return new WaitForEndOfFrame();
			}
			m_temporaryBuilding.Show();
		}

		private IEnumerator PlayCutIn()
		{
			var res = Resources.Load("Logo/SpecialistCutIn");
			var cutIn = ((GameObject)Instantiate(res)).GetComponent<SpecialistCutIn>();
			m_cutIn = cutIn;

			// カットインを画面に乗せる
			cutIn.transform.parent = GameUI.Instance.Anchors.Center.transform;
			cutIn.transform.localPosition = Vector3.zero;
			cutIn.transform.localRotation = Quaternion.identity;
			cutIn.transform.localScale = Vector3.one; ;

			cutIn.Setup(
				m_context.invokeBuilding
				, m_context.staff
				, m_temporaryBuilding
				, (Texture2D)m_assetBustup.asset
			);

			// The cut-in is polled until it reports completion. Clearing m_cutIn afterwards keeps
			// OnDestroy from destroying it a second time.
			while (cutIn.IsComplete == false)
			{
				yield return new WaitForEndOfFrame();
			}

			Destroy(cutIn.gameObject);
			m_cutIn = null;
		}

        /// <summary>
        /// Describes one parsed effect: the full file name, where it plays, and whether playback
        /// waits for it.
        /// </summary>
        private class EffectInfo {
            public string effectName = string.Empty;
            public Target target = Target.SCREEN;
            /// <summary>エフェクト完了待ち</summary>
            public bool isWait = false;

            public enum Target {
                SCREEN,
                USE_BUILDING,
                TARGET_BUILDING,
                MOVE_USE_TO_TARGET
            }
        }

		/// <summary>
		/// Groups effect file names by a two-digit priority, in ascending order through the
		/// SortedDictionary. The name is cut at its first '.' and read from the end: the last two
		/// chars set the wait flag, the two before set the target, and the two before those set the
		/// priority. For example, "fx_05_u_s.prefab" gives key "fx_05_u_s", "_s" means wait, "_u"
		/// means USE_BUILDING, and "05" means priority 5. Keys shorter than six chars make
		/// Substring throw.
		/// </summary>
		private static IDictionary<int, List<EffectInfo>> ParseUseEffects(IEnumerable<string> effects){

            var results = new SortedDictionary<int, List<EffectInfo>>();
            foreach(var filename in effects){
                var key = filename;
                if(key.IndexOf('.') != -1){
                    key = key.Split(new[]{'.'})[0];
                }
                var effectInfo = new EffectInfo {
                    effectName = filename
                };

                var dyingMessageKey = key.Substring(key.Length - 2, 2);
                switch(dyingMessageKey){
                    case "_s":
                        effectInfo.isWait = true;
                        break;
                    case "_n":
                        effectInfo.isWait = false;
                        break;
                    default:
                        // A continue inside the switch moves on to the next file name, so any
                        // unrecognized suffix silently drops that effect.
                        continue;
                }

                var pos = key.Substring(key.Length - 4, 2);
                switch(pos){
                    case "_s":
                        effectInfo.target = EffectInfo.Target.SCREEN;
                        break;
                    case "_u":
                        effectInfo.target = EffectInfo.Target.USE_BUILDING;
                        break;
                    case "_t":
                        effectInfo.target = EffectInfo.Target.TARGET_BUILDING;
                        break;
                    case "_m":
                        effectInfo.target = EffectInfo.Target.MOVE_USE_TO_TARGET;
                        break;
                    default:
                        continue;
                }

                var priority = key.Substring(key.Length - 6, 2);
                var intPriority = -1;
                // A priority that is not numeric also drops the effect.
                if(int.TryParse(priority, out intPriority) == false) {
                    continue;
                }

                if (results.ContainsKey(intPriority) == false) {
                    results.Add(intPriority, new List<EffectInfo>());
                }
                results[intPriority].Add(effectInfo);
            }
            return results;
        }
	}
}
