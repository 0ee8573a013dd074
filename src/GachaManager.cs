/*
 * Runs a staged gacha reveal in Unity. PlayGacha prepares one reveal per drawn item and, on its
 * first call, starts the camera animation and music. Once setup is complete, Update spins a
 * roulette texture through the loaded icons and starts the next PlayGacha whenever the main
 * animation has stopped and items remain. Drawn items are addressed by index: the elected model's
 * ordinary items come first and the optional main item takes the last index. SetupResult builds
 * the result screen afterwards, while CleanupResult, CleanupMain and Cleanup each tear down their
 * own objects and asset holders.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.Models;
using Message;
using President.Models.Defs;
using President.Grid;
using Assets.President.ViewModels;

namespace President
{
    public partial class GachaManager : SingletonBehaviour<GachaManager>, IFramerateRequester, IProgressable
    {
        private float baseAspect = 1.0f;

        //--------------------------------------------------
        //その他プロパティ
        //--------------------------------------------------
        public bool IsTutorial {
            // True only when a model exists, it is not an item gacha and it costs zero gold.
            get { return (model != null && !model.isItemGacha && model.needGold == 0); }
        }
        public GachaModel Model {
            get { return model; }
        }

        public GachaDrawModel ElectedModel {
            get { return electedModel; }
        }
        public Camera ImageRenderCamera {
            get { return imageRenderCamera; }
        }
        public List<Building> TemporaryBuildings {
            get { return temporaryBuildings; }
        }
        public bool IsCompleteSetup {
            get { return isCompleteSetup; }
        }
        public bool IsForcedSkip {
            get { return isForcedSkip; }
        }

        [SerializeField]
        Camera imageRenderCamera = null;

        [SerializeField]
        Camera mainCamera = null;
        GameObject mainCameraAnimeObject = null;

        [SerializeField]
        GameObject capturedImageRenderingPlane = null;

        [SerializeField]
        Shader gachaSceneCaptureRenderingShader = null;

        [SerializeField]
        Blur screenBlur = null;

        Material changingImage;
        /// <summary>
        /// Six slots filled by SetupMaterial from materials named mat_item01 to mat_item06.
        /// UpdateTexture uses the same index to pick an entry of adTextures.
        /// </summary>
        Material[] itemImages = new Material[6];
        Material rouletteItemImage;
        Material electedItemImage;

        AssetHolder bannerAsset = null;

        /// <summary>
        /// Update picks roulette icons by position in model.gachaItems and looks them up here. The
        /// dictionary's Count sets how far the roulette position wraps.
        /// </summary>
        Dictionary<GachaItemModel, AssetHolder> iconTextures = new Dictionary<GachaItemModel, AssetHolder>();

        /// <summary>
        /// A key is added with a null value before its load starts and is filled by the load
        /// callback. Holding a key is what OnGet and SetupResult test to treat an item as having a
        /// staff image.
        /// </summary>
        Dictionary<GachaItemModel, AssetHolder> assetSpecialistImages = new Dictionary<GachaItemModel, AssetHolder>();

        //GachaAdModelに登録されている広告にIDに紐付くデータを持ったもの
        List<AssetHolder> adTextures = new List<AssetHolder>();

        int rouletteEndId;
        /// <summary>
        /// Set to index + 1 by PlayGacha, so it is both the number of reveals started and the index
        /// Update passes to the next PlayGacha.
        /// </summary>
        int rouletteCount = 0;
        bool isCompleteSetup;
        float timeCounter;

        /// <summary>
        /// Gachaマネージャーの中で記録しているガチャモデル
        /// </summary>
        private GachaModel model;

        /// <summary>
        /// ガチャ当選者用のガチャモデル
        /// </summary>
        GachaDrawModel electedModel = null;

        GachaAll main;
        List<Building> temporaryBuildings = new List<Building>();

        bool isPlayGacha;
        int rouletteDispId;
        /// <summary>
        /// Decreased by rouletteVelocity each frame and wrapped into the range from 0 up to
        /// iconTextures.Count.
        /// </summary>
        float roulettePosition = 0.0f;
        float rouletteVelocity = 1.0f;
        int rotateNum;

        GachaResult gachaResult;

        GameObject resultBg;
        GameObject resultBgCameraAnimeObject;
        Camera resultBgCamera;

        GameObject getLogo;
        GameObject rareLogo;
        [SerializeField]
        GameObject topAnchor;

        [SerializeField]
        GameObject bottomAnchor;


        float progressValue;
        float progressValueEnd;

        bool isForcedSkip;

        GameObject roadRoot = null;
        List<Mob> roadMobs = new List<Mob>();
        List<GameObject> roads = new List<GameObject>();


		/// <summary>
		/// Prepares the reveal of the drawn item at index. Index 0 also starts the camera
		/// animation, the music and the first temporary building. Road items get four copies of
		/// item_fix and an ally mob of the same theme. The method ends by advancing rouletteCount
		/// and marking setup complete.
		/// </summary>
		public IEnumerator PlayGacha(int index = 0, Action<bool> onComplete = null) {
			isPlayGacha = true;

			GachaItemModel item = GetGachaItemModel(index);

			Transform electedBuildingParent = SearchTransform(transform, "item_fix");
			BuildingDef electedBuildingDef = Def<BuildingDef>.Get(item.buildingId);
			if (electedBuildingDef.isKindOfRoad) {
				// An earlier road's copies are detached first, so the new copies of item_fix leave them out.
				if (roadRoot != null) {
					roadRoot.transform.parent = null;
					Destroy(roadRoot);
					roadRoot = null;
				}
				roads.Clear();
				// Instantiate copies item_fix together with whatever children it has at that
				// moment, which is why any earlier RoadRoot is detached above.
				for (int i = 0; i < 4; i++) {
					GameObject road = (GameObject)Instantiate(electedBuildingParent.gameObject);
					roads.Add(road);
				}
				if (roadRoot == null) {
					roadRoot = new GameObject("RoadRoot");
				}
				roadRoot.transform.parent = electedBuildingParent.transform;
				roadRoot.transform.localPosition = Vector3.zero;
				roadRoot.transform.localRotation = Quaternion.identity;
				// The zero z scale flattens everything under RoadRoot onto its local plane.
				roadRoot.transform.localScale = new Vector3(0.6f, 0.3f, 0.0f);

				// Four local positions that step diagonally down and right by about 0.39 in x and
				// 0.37 in y each time.
				Vector3[] offsets = new Vector3[] {
					new Vector3(-0.620f,  0.500f, 0.0f),
					new Vector3(-0.228f,  0.126f, 0.0f),
					new Vector3( 0.166f, -0.245f, 0.0f),
					new Vector3( 0.559f, -0.618f, 0.0f)
				};
				int offsetIndex = 0;
				foreach (GameObject r in roads) {
					r.transform.parent = roadRoot.transform;
					r.transform.localPosition = offsets[offsetIndex];
					r.transform.localRotation = Quaternion.identity;
					r.transform.localScale = Vector3.one;
					offsetIndex++;
				}

				// The original item_fix renderer is hidden so only the copies are drawn.
				electedBuildingParent.renderer.enabled = false;
				electedBuildingParent.transform.localScale = new Vector3(0.6f, 0.3f, 1.0f);
			} else {
				electedBuildingParent.renderer.enabled = false;
			}

			// A null texture makes each item slot take its ad texture rather than a forced image,
			// and it also rebinds the material fields used below.
			SetupMaterial(main.gameObject, null);
			if (index == 0) {
				main.gameObject.SetActive(false);
			}

			if (index == 0) {
				// iconTextures is keyed by entries of model.gachaItems, so the entry with the same
				// building id is looked up there. First throws if no entry matches.
				GachaItemModel em = model.gachaItems.First((GachaItemModel mdl) => { return mdl.buildingId == item.buildingId; });
				electedItemImage.mainTexture = iconTextures[em].asset as Texture2D;
			}

			//ガチャの写真
			capturedImageRenderingPlane.renderer.material.color = Color.white;

			if (electedBuildingDef.isKindOfRoad) {
				// rouletteCount still equals index at this point, so this hides the temporary
				// building for the road being revealed.
				temporaryBuildings[rouletteCount].gameObject.SetActive(false);
				var mobs = from mob in Def<MobDef>.GetAll()
								where (mob.theme.id == electedBuildingDef.theme.id && mob.type == PaperConst.MOB_TYPE_ALLY && mob.appearLevel != 0)
								select mob;
				if (mobs.Count() > 0) {
					// The integer overload of Random.Range excludes the upper bound, so loadIndex
					// is always a valid element index.
					int loadIndex = UnityEngine.Random.Range(0, mobs.Count());
					bool isLoadedMob = false;
					Singleton<MobController>.Instance.AddMobForGacha(
						mobs.ElementAt(loadIndex),
						(mob) => {
							roadMobs.Add(mob);
							isLoadedMob = true;
						}
					);
					// Waits one frame at a time until the mob callback runs. If it never runs,
					// this coroutine never finishes and isPlayGacha stays true.
					while (!isLoadedMob) {
						yield return new WaitForEndOfFrame();
					}
					foreach (Mob rm in roadMobs) {
						GachaRoadMob grm = rm.gameObject.AddComponent<GachaRoadMob>();
						grm.Setup(new Vector3(0, -1000, 0));
					}
				}
			}
			main.gameObject.SetActive(true);

			// Only the first reveal plays the camera animation and take "Take 001". Later reveals
			// stop the camera and play "Take loop".
			if (index == 0) {
				mainCameraAnimeObject.animation.Play();
				main.MainAnime.Play("Take 001");
			} else {
				mainCameraAnimeObject.animation.Stop();
				main.MainAnime.Play("Take loop");
			}



			// Clearing isPlayGacha and advancing rouletteCount lets Update chain the next reveal.
			// For example, 3 items plus a main item give indices 0 to 3, and chaining stops once
			// rouletteCount reaches 4.
			isPlayGacha = false;
			rouletteCount = index + 1;

			//変化するブルジョアを切替
			if (index == 0) {
				for (int i = 0; i < temporaryBuildings.Count; i++) {
					temporaryBuildings[i].gameObject.SetActive(i == index);
				}
			}
			if (getLogo != null) {
				getLogo.SetActive(false);
			}
			if (rareLogo != null) {
				rareLogo.SetActive(false);
			}

			yield return new WaitForEndOfFrame();


			if (index == 0) {
				Singleton<SoundManager>.Instance.PlayLoadedBGM("cty_bgm_Roulette_oneshot", false); 
				StartCoroutine(PlayVoiceDelay(0.375f));
			}

			if (onComplete != null) {
				onComplete(true);
			}

			// Update does nothing beyond the progress lerp until this is set, so the roulette
			// starts only after the first PlayGacha call completes.
			isCompleteSetup = true;

		}

		IEnumerator PlayVoiceDelay(float time) {
			yield return new WaitForSeconds(time);
		}

		/// <summary>
		/// Returns null when the building has no active skill or the skill has no descDef.
		/// </summary>
		StaffDef GetStaffDef(int BuildingId) {
			BuildingDef d = Def<BuildingDef>.Get(BuildingId);
			if (d.activeSkill == null) {
				return null;
			}
			if (d.activeSkill.descDef == null) {
				return null;
			}
			return d.activeSkill.descDef.staff;
		}

		/// <summary>
		/// Releases any earlier staff images, then loads one full staff image for each elected
		/// item, and for the main item, whose staff def has an effect file name. Loads run one at a
		/// time, each awaited frame by frame before the next begins. Duplicate items are skipped by
		/// the key check.
		/// </summary>
		IEnumerator SetupSpecialistImage() {
			if (assetSpecialistImages != null && assetSpecialistImages.Count > 0) {
				foreach (KeyValuePair<GachaItemModel, AssetHolder> a in assetSpecialistImages) {
					if (a.Value != null) {
						a.Value.Release("default");
					}
				}
				assetSpecialistImages.Clear();
			}

			foreach (GachaItemModel item in electedModel.items) {
				StaffDef s = GetStaffDef(item.buildingId);
				if (s == null) {
					continue;
				}
				string characterImagePath = s.effectFileName;
				if (string.IsNullOrEmpty(characterImagePath)) {
					continue;
				}
				if (assetSpecialistImages.ContainsKey(item)) {
					continue;
				}
				// Adding a null placeholder first makes repeat items skip the load. Cleanup skips
				// null values when releasing.
				assetSpecialistImages.Add(item, null);

				SingletonBehaviour<Fade>.Instance.SetString(GameString.GetString(Common_msg.LOADING_DOWNLOADING));
				bool isSpecialistImageLoadComplete = false;
				SpriteRepresentation.SpecialistFull(characterImagePath).Load(delegate(AssetHolder a) {
					assetSpecialistImages[item] = a;
					isSpecialistImageLoadComplete = true;
				}, false);

				while (isSpecialistImageLoadComplete == false) {
					yield return null;
				}
			}

			// The main item is handled the same way, skipped if already loaded as an ordinary
			// item.
			if (electedModel.mainItem != null) {
				GachaItemModel item = electedModel.mainItem;
				StaffDef s = GetStaffDef(item.buildingId);
				if (s != null) {
					string characterImagePath = s.effectFileName;
					if (!string.IsNullOrEmpty(characterImagePath) && !assetSpecialistImages.ContainsKey(item)) {
						assetSpecialistImages.Add(item, null);

						SingletonBehaviour<Fade>.Instance.SetString(GameString.GetString(Common_msg.LOADING_DOWNLOADING));
						bool isSpecialistImageLoadComplete = false;

						SpriteRepresentation.SpecialistFull(characterImagePath).Load(delegate(AssetHolder a) {
							assetSpecialistImages[item] = a;
							isSpecialistImageLoadComplete = true;
						}, false);

						while (isSpecialistImageLoadComplete == false) {
							yield return null;
						}
					}
				}
			}

            SingletonBehaviour<Fade>.Instance.SetString(GameString.GetString(Common_msg.LOADING_DATALOADING));
		}

		/// <summary>
		/// Reads renderer.sharedMaterials, so the fields hold the shared materials, and any texture
		/// set on them shows on every renderer using the same material. Names that match none of
		/// the cases are ignored, and a later match overwrites an earlier one.
		/// </summary>
		void SetupMaterial(GameObject obj, Texture2D electedItemTex) {
			Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
			foreach (Renderer renderer in renderers) {
				Material[] materials = renderer.sharedMaterials;
				foreach (Material m in materials) {
					switch (m.name) {
						case "mat_change":
							this.changingImage = m;
							break;
						case "mat_item01":
							this.itemImages[0] = m;
							break;
						case "mat_item02":
							this.itemImages[1] = m;
							break;
						case "mat_item03":
							this.itemImages[2] = m;
							break;
						case "mat_item04":
							this.itemImages[3] = m;
							break;
						case "mat_item05":
							this.itemImages[4] = m;
							break;
						case "mat_item06":
							this.itemImages[5] = m;
							break;
						case "mat_rouret":
							this.rouletteItemImage = m;
							break;
						case "mat_item_fix":
							this.electedItemImage = m;
							break;
					}
				}
			}

			// All six item slots are refreshed, either with electedItemTex or with their ad
			// textures.
			UpdateTexture(0, electedItemTex);
			UpdateTexture(1, electedItemTex);
			UpdateTexture(2, electedItemTex);
			UpdateTexture(3, electedItemTex);
			UpdateTexture(4, electedItemTex);
			UpdateTexture(5, electedItemTex);
		}



		void Start() {
		}

		/// <summary>
		/// A non-null texture is assigned straight to slot id. With null, slot id takes the ad
		/// texture at the same index and is left unchanged when either the slot or the ad holder is
		/// null.
		/// </summary>
		void UpdateTexture(int id, Texture2D electedItemTex) {
			if (electedItemTex != null) {
				this.itemImages[id].mainTexture = electedItemTex;
			} else {
				if (this.itemImages[id] == null) {
					return;
				}
				if (this.adTextures[id] == null) {
					return;
				}
				this.itemImages[id].mainTexture = this.adTextures[id].asset as Texture2D;
			}
		}

		void Update() {

			// Moves halfway to the target each frame; for example, a value of 0 with a target of 1
			// goes to 0.5, then 0.75, then 0.875.
			if (progressValue != progressValueEnd) {
				progressValue = Mathf.Lerp(progressValue, progressValueEnd, 0.5f);
			}

			if (!isCompleteSetup) {
				return;
			}

			int rouletteNum = GachaItemCount();
			// Starts the next reveal only when none is running, the sequence is not finished, the
			// main animation has stopped and drawn items remain.
			if (!isPlayGacha && !IsComplete() && main.MainAnime.isPlaying == false && rouletteNum > rouletteCount) {
				StartCoroutine(PlayGacha(rouletteCount, null));
			}

			// Example: with 8 icons, position 0.5 and velocity 1, the position becomes -0.5, wraps
			// to 7.5 and displays id 7.
			if (rouletteVelocity > 0) {
				roulettePosition -= rouletteVelocity;
				if (roulettePosition < 0) {
					roulettePosition = iconTextures.Count + roulettePosition;
				}
				rouletteDispId = Mathf.FloorToInt(roulettePosition);
			}

			//変化のテクスチャ
			if (rouletteItemImage != null) {
				// With a main item the modulus is Count - 1, so the last icon never appears in the
				// spin. For example, 7 icons give ids 0 to 5.
				int rouletteDispDispId = rouletteDispId %iconTextures.Count;
				if (electedModel.mainItem != null) {
					rouletteDispDispId = rouletteDispId %(iconTextures.Count - 1);
				}
				GachaItemModel item = model.gachaItems.ElementAt(rouletteDispDispId);
				if (item != null) {
					rouletteItemImage.mainTexture = iconTextures[item].asset as Texture2D;
				} else {
					rouletteItemImage.mainTexture = null;
				}
			}
		}

		/// <summary>
		/// args[0] is the slowdown time in seconds and args[1] a number of full turns of six slots.
		/// Example: rouletteEndId 2 and 3 turns give rotateNum 18 and endId (2 + 18) % 6 = 2. If
		/// the displayed id is one short of endId, five more steps are added. The tween then drives
		/// OnUpdateRouletteSpeed from 1 to 0, and zero velocity stops Update's free spin.
		/// </summary>
		void StartSpeedDown(object argsObj) {
			string[] args = (string[])argsObj;
			float time = float.Parse(args[0]);
			rotateNum = int.Parse(args[1]) * itemImages.Length;
			int endId = (rouletteEndId + rotateNum) % itemImages.Length;
			if (rouletteDispId + 1 == endId) {
				rotateNum += itemImages.Length - 1;
			}
			rouletteDispId = endId;
			iTween.ValueTo(this.gameObject, iTween.Hash(
				"from", 1.0f,
				"to", 0.0f,
				"time", time,
				"easetype", iTween.EaseType.easeOutCubic,
				"onupdate", "OnUpdateRouletteSpeed"
			));
			this.rouletteVelocity = 0.0f;
		}

		void OnUpdateRouletteSpeed(float value) {
			// Counts down from rouletteEndId + rotateNum to rouletteEndId as value falls from 1 to
			// 0. With rotateNum 18 and value 0.5, it shows rouletteEndId + 9.
			rouletteDispId = rouletteEndId + Mathf.FloorToInt(rotateNum * value);
		}

		void StopSpeed() {
			// Snaps the display to the end id without the tween.
			rouletteDispId = rouletteEndId;
		}

		void PlaySESelectLoop() {
		}

		void PlaySEFinal() {
		}

		void PlaySELoopFinal() {
			Singleton<SoundManager>.Instance.PlaySE("013_e_roulette_end", -1f, 0.0f, false);
		}

		/// <summary>
		/// rouletteCount - 1 is the index of the reveal most recently started by PlayGacha. The
		/// rare logo plays only when that item holds a key in assetSpecialistImages.
		/// </summary>
		void OnGet() {
			getLogo.SetActive(true);
			getLogo.GetComponentInChildren<Animation>().Play();

			//当選お知らせ（大きく書かれているキラキラしたもの）
			GachaItemModel rouletteCountItem = GetGachaItemModel(rouletteCount - 1);
			if (rouletteCountItem != null && assetSpecialistImages.ContainsKey(rouletteCountItem) && rareLogo != null) {
				rareLogo.SetActive(true);
				rareLogo.GetComponentInChildren<Animation>().Play();
			}

			foreach (Mob rm in roadMobs) {
				rm.GetComponent<GachaRoadMob>().Disp();
			}
		}

		/// <summary>
		/// Shows only the temporary building of the current reveal and hides the rest.
		/// </summary>
		void ChangeTemporaryBuilding() {
			for (int i = 0; i < temporaryBuildings.Count; i++) {
				temporaryBuildings[i].gameObject.SetActive(i == rouletteCount - 1);
			}
		}

		void OnDestroy() {
			Cleanup();
		}


		/// <summary>
		/// Clears the textures on the shared roulette and elected materials, then releases every
		/// asset holder. Specialist, banner and icon holders use the "default" tag and ad holders
		/// use "gacha". Destroy(main) removes only the GachaAll component, unlike CleanupMain,
		/// which destroys its GameObject.
		/// </summary>
		public void Cleanup() {
			if (rouletteItemImage != null) {
				rouletteItemImage.mainTexture = null;
			}

			if (electedItemImage != null) {
				electedItemImage.mainTexture = null;
			}


			if (bannerAsset != null) {
				bannerAsset.Release("default");
				bannerAsset = null;
			}

			foreach (KeyValuePair<GachaItemModel, AssetHolder> a in assetSpecialistImages) {
				if (a.Value != null) {
					a.Value.Release("default");
				}
			}
			assetSpecialistImages.Clear();

			foreach (AssetHolder a in adTextures) {
				a.Release("gacha");
			}
			adTextures.Clear();


			foreach (KeyValuePair<GachaItemModel, AssetHolder> item in iconTextures) {
				item.Value.Release("default");
			}
			iconTextures.Clear();


			if (main != null) {
				Destroy(main);
				main = null;
			}

		}


		//--------------------------------------------------
		//InterfaceMethos
		//--------------------------------------------------
		public FramerateController.State GetRate() {
			return FramerateController.State.SLEEP;
		}

		/// <summary>
		/// Finished only after setup, with no reveal running, every drawn item started and the
		/// camera animation stopped. It returns false whenever the camera object is null, including
		/// after CleanupMain.
		/// </summary>
		public bool IsComplete() {
			if (mainCameraAnimeObject == null) {
				return false;
			}

			if (!isCompleteSetup) {
				return false;
			}

			if (isPlayGacha) {
				return false;
			}

			int rouletteNum = GachaItemCount();
			if (rouletteNum > rouletteCount) {
				return false;
			}

			return !mainCameraAnimeObject.animation.isPlaying;
		}


		/// <summary>
		/// Depth-first search by name that returns the first match. GetComponentsInChildren also
		/// returns current itself, which is skipped, and by default it leaves out inactive
		/// descendants.
		/// </summary>
		static Transform SearchTransform(Transform current, string name) {

			if (current.name == name) {
				return current;
			}

			foreach (Transform child in current.GetComponentsInChildren<Transform>()) {
				if (child == current) {
					continue;
				}

				Transform result = SearchTransform(child, name);
				if (result != null) {
					return result;
				}
			}

			return null;
		}

		/// <summary>
		/// Only raises the flag, and only while setup is complete, the sequence is unfinished and
		/// no skip is pending.
		/// </summary>
		public void OnSkip() {
			if (IsComplete() || isForcedSkip || !isCompleteSetup) {
				return;
			}

			isForcedSkip = true;
		}

		public float value {
			get { return progressValue; }
		}


		/// <summary>
		/// Builds the result panel and the looping result background under this object. It passes
		/// the temporary buildings, per-item icons, the main item's icon and staff data for the
		/// first elected item to GachaResult. It then applies the elected texture to the
		/// background's item slots, dims the captured image and turns on blur.
		/// </summary>
		public void SetupResult(Action onExit) {
			//ガチャ結果
			gachaResult = ((GameObject)Instantiate(Resources.Load("Common/GachaResult"))).GetComponent<GachaResult>();
			gachaResult.transform.parent = transform;
			gachaResult.transform.localPosition = Vector3.zero;
			gachaResult.transform.localRotation = Quaternion.identity;
			gachaResult.transform.localScale = Vector3.one;


			GachaResultPanel.SpecialistData specialistData = null;
			// Only the first elected item is checked for staff data. Its image comes from the
			// holder loaded by SetupSpecialistImage.
			if (this.assetSpecialistImages.ContainsKey(this.electedModel.items[0])) {
				StaffDef s = GetStaffDef(this.electedModel.items[0].buildingId);
				if (s != null) {
					specialistData = new GachaResultPanel.SpecialistData();
					specialistData.def = s;
					specialistData.image = this.assetSpecialistImages[this.electedModel.items[0]].asset as Texture2D;
				}
			}

			foreach (Building o in this.temporaryBuildings) {
				o.gameObject.SetActive(true);
			}

			// Kept parallel to electedModel.items, with null where an item has no icon.
			List<Texture2D> unitImages = new List<Texture2D>();
			foreach (GachaItemModel o in this.electedModel.items) {
				if (this.iconTextures.ContainsKey(o)) {
					unitImages.Add(this.iconTextures[o].asset as Texture2D);
				} else {
					unitImages.Add(null);
				}
			}
			Texture2D mainUnitImage = null;
			if (this.electedModel.mainItem != null) {
				GachaItemModel o = this.electedModel.mainItem;
				if (this.iconTextures.ContainsKey(o)) {
					mainUnitImage = this.iconTextures[o].asset as Texture2D;
				}
			}
			gachaResult.Setup(this.temporaryBuildings, unitImages, this.electedModel.items, this.electedModel.mainItem, mainUnitImage, specialistData, onExit);

			resultBg = (GameObject)Instantiate(Resources.Load("Gacha/Prefabs/Gacha_result_loop"));
			resultBg.transform.parent = transform;
			resultBg.transform.localPosition = Vector3.zero;
			resultBg.transform.localRotation = Quaternion.identity;
			resultBg.transform.localScale = Vector3.one;

			resultBgCameraAnimeObject = resultBg.transform.FindChild("gacha_camera").gameObject;
			AnimationEventListener resultBgCameraEventListener = resultBgCameraAnimeObject.GetComponent<AnimationEventListener>();
			resultBgCameraEventListener.SendTarget = gameObject;
			resultBgCamera = resultBgCameraAnimeObject.transform.FindChild("Main Camera").camera;
			MayaCameraConverter mayaConverter = resultBgCameraAnimeObject.GetComponent<MayaCameraConverter>();
			mayaConverter.TargetCamera = resultBgCamera;
			// The result background camera renders into the grid screen effect's capture texture
			// rather than to the screen.
			resultBgCamera.targetTexture = GridCamera.Instance.ScreenEffect.CaptureTexture;

			//背景に表示する星のテクスチャを入れる
			SetupMaterial(resultBg, electedItemImage.mainTexture as Texture2D);

			//カーテンを表示させる
			capturedImageRenderingPlane.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);

			// Enables the blur and sets the global shader value _OutlineSize to 1.3 for the result
			// screen.
			screenBlur.enabled = true;
			Shader.SetGlobalFloat("_OutlineSize", 1.3f);
		}

		public void SetupResultOnRetry(GachaModel newGachaModel, Action<GachaResultPanel> onRetry) {
			gachaResult.SetupOnRetry(newGachaModel, onRetry);
		}

		/// <summary>
		/// Each part is destroyed only if present and its field is then cleared, so a second call
		/// does nothing.
		/// </summary>
		public void CleanupResult() {
			if (resultBg != null) {
				Destroy(resultBg);
				resultBg = null;
			}

			if (gachaResult != null) {
				gachaResult.Cleanup();
				Destroy(gachaResult.gameObject);
				gachaResult = null;
			}
		}

		public void CleanupMain() {
			//メインBGMに戻す
			if (Singleton<SoundManager>.Instance != null) {
				Singleton<SoundManager>.Instance.StopBGM("cty_bgm_Roulette_oneshot", 1);

				Singleton<SoundManager>.Instance.StopSE("pa_tm_001", 0);
			}

			if (getLogo != null) {
				Destroy(getLogo);
				getLogo = null;
			}

			if (rareLogo != null) {
				Destroy(rareLogo);
				rareLogo = null;
			}

			if (main != null) {
				Destroy(main.gameObject);
				main = null;
			}

			mainCamera = null;
			mainCameraAnimeObject = null;

			// Resetting this stops Update's roulette and chaining until the next PlayGacha
			// completes.
			isCompleteSetup = false;

			foreach (Mob roadMob in this.roadMobs) {
				Destroy(roadMob.gameObject);
			}
			roadMobs.Clear();

			if (roadRoot != null) {
				Destroy(roadRoot.gameObject);
				roadRoot = null;
			}

			roads.Clear();
		}

		/// <summary>
		/// Ordinary items plus one for a main item; for example, 3 items and a main item give 4.
		/// </summary>
		private int GachaItemCount() {
			int gachaItemCount = electedModel.items.Count;
			if (electedModel.mainItem != null) {
				gachaItemCount++;
			}
			return gachaItemCount;
		}

		private bool IsBaseGachaIndex(int index) {
			return electedModel.items.Count > index;
		}

		/// <summary>
		/// With 3 ordinary items and a main item, indices 0 to 2 return the items, 3 returns the
		/// main item and 4 or more return null.
		/// </summary>
		private GachaItemModel GetGachaItemModel(int index) {
			if (index >= GachaItemCount()) {
				return null;
			}
			if (IsBaseGachaIndex(index)) {
				return electedModel.items[index];
			} else {
				return electedModel.mainItem;
			}
		}

	}
}
