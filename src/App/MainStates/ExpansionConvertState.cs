/*
 * Drives a lab screen for two operations: converting stored buildings into items and smelting
 * (evolving) items. On entry the storage panel is moved offscreen. Update waits m_wait seconds,
 * then loads the recycle and evolution lists. It shows the panel only after both Session loaded
 * flags are set. Setup must run first because the list requests use m_building. A smelting request
 * runs a chain: the response changes items and coins locally and starts an iTween timer. That
 * calls OnEffectComplete and then OnComplete. Meanwhile Update uses m_isEvolutionState and m_wait
 * to bring the effect forward and reload the smelted item's data.
 */
using UnityEngine;
using President.App;
using President.App.MainStates;
using President.Binders;
using Message;
using System.Collections.Generic;
using President.Models;
using President.ViewModels;
using President.Models.Defs;
using President.Models.Apis;
using President.Networking;
using President.Views;
using President.ViewModels.PanelStorage;

namespace President.App.MainStates
{
	public class ExpansionConvertState : PlayingState
	{
		private BasicPanel m_panel;
		private PanelExpansionConvertStorageViewModel m_model;
		private ItemSmeltingPanelViewModel m_evomodel;
		private BasicPanel m_buildingConvertPanel;
		private BasicPanel m_itemSmeltingPanel;
		private bool m_OpenBuildingStorage;
		private BuildingModel m_building;
		private bool m_isInitialize;
		private bool m_isReload;
		private bool m_isEvolutionComplete;
		private bool m_isExecuteRecycle;
		private bool m_isPlayEvoSound;
		/// <summary>
		/// 0 means no smelting in progress, 1 means the response effect is waiting for m_wait to
		/// run out, and 2 means the effect has been brought forward.
		/// </summary>
		private int m_isEvolutionState;
		private int m_evolutionItemId;
		/// <summary>
		/// Shared countdown: it delays list reloads by 1 second and delays bringing the smelting
		/// effect forward by 0.1 seconds.
		/// </summary>
		private float m_wait;
		private Vector3 m_panelPosition;
		private float m_defaultSEVolume;
		/// <summary>
		/// Set when the panel is first revealed, so the next frame refreshes the item list.
		/// </summary>
		private bool m_isUpdatelabo;
		private GameObject m_effect;
		private GameObject m_effect_success;
		private GameObject m_effect_failed;

		public ExpansionConvertState()
		{
		}

		/// <summary>
		/// Resets the flags so that the next Update cycle reloads both lists before the panel is
		/// revealed.
		/// </summary>
		public void Setup(BuildingModel building, bool openBuildingStorage = false)
		{
			m_OpenBuildingStorage = openBuildingStorage;
			m_building = building;
			m_isInitialize = false;
			m_isEvolutionState = 0;
			Session.current.isRecyclesLoaded = false;
			Session.current.isEvolutionsLoaded = false;
			m_wait = 1.0f;
			m_isReload = true;
			m_isEvolutionComplete = false;
			m_isExecuteRecycle = false;
		}

		protected override void EnterImpl()
		{
			m_model = new PanelExpansionConvertStorageViewModel(facade.loginUser, m_OpenBuildingStorage);

			m_basePanel = m_panel = gameUI.ShowExpansionConvertStorage();
			m_panel.GetComponent<BindingContext>().SetViewModel(m_model);
			m_model.OnRequestClose += Close;
			m_model.OnConvertBuilding += ShowBuildingConvertPanel;
			m_model.OnItemSmelting += ShowItemSmeltingPanel;
			m_panelPosition = m_panel.gameObject.transform.localPosition;
			// An x of -8000 keeps the panel out of view until Update finds both lists loaded and
			// restores the saved position.
			m_panel.gameObject.transform.localPosition = new Vector3(-8000, 0, 0);
			panels.Manage(m_basePanel);
		}

		protected override void Update()
		{
			base.Update();

			// While smelting is active, this branch returns early, so reloads and the initial
			// reveal pause until OnClose sets the state back to 0.
			if (m_isEvolutionState > 0)
			{
				m_wait -= Time.deltaTime;
				if (m_wait <= 0.0f && m_isEvolutionState == 1)
				{
					m_effect.transform.localPosition = new Vector3(0, 0, -100);
					m_isEvolutionState++;
				}
				// m_isEvolutionComplete is only set true by OnEffectComplete after a success,
				// whose response already started reloading the evolutions. The matching entry for
				// the new item re-initialises the smelting view model.
				if (m_isEvolutionComplete && Session.current.isEvolutionsLoaded)
				{
					m_isEvolutionComplete = false;
					foreach (EvolutionModel evomodel in Session.current.evolutions)
					{
						if (evomodel.itemId == m_evolutionItemId)
						{
							m_evomodel.Initialize(evomodel);
							m_evomodel.SetDirty();
							m_model.ResetItems();
							break;
						}
					}
				}

				return;
			}

			if (m_isUpdatelabo && m_panel.Status == Panel.PanelStatus.Showed)
			{
				m_isUpdatelabo = false;
				m_model.ResetItems();
				m_model.SetDirty();
			}

			if (Session.current.isRecyclesLoaded
				&& Session.current.isEvolutionsLoaded
				&& !m_isInitialize
				&& m_panel.Status == Panel.PanelStatus.Showed)
			{
				m_panel.gameObject.transform.localPosition = m_panelPosition;
				m_panel.Show();
				m_isInitialize = true;
				m_isUpdatelabo = true;
			}

			// For example, with m_wait at 1.0 and frames of about 0.016 s, both requests go out
			// after roughly 63 frames; each request is skipped if its list is already loaded.
			if (m_isReload)
			{
				m_wait -= Time.deltaTime;
				if (m_wait <= 0.0f)
				{
					m_isReload = false;
					LoadRecyclesList();
					LoadEvolutionsList();
				}
			}
		}

		public override void OnBack()
		{
			// Close only runs when ViewPanelsHide returns false.
			if (!ViewPanelsHide())
			{
				Close();
			}
		}

		private void ShowBuildingConvertPanel(RecycleModel obj)
		{
			// The storage panel is hidden offscreen while the convert panel is shown, and OnClose
			// brings it back or schedules a reload.
			m_panel.gameObject.transform.localPosition = new Vector3(-8000, 0, 0);

			var viewModel = new BuildingRecycleViewModel(obj, facade.loginUser);
			m_buildingConvertPanel = SingletonBehaviour<PanelManager>.Instance.Show<PanelBuildingConvert>("BuildingExpansionConvertPanel", viewModel);

			viewModel.OnConvert += delegate (RecycleModel m) {

				//実行
				global::Singleton<HttpManager>.I.ExecuteLaboRecycle(obj, m_building,
					delegate (RecycleExecuteResponseModel x) 
					{
						//現地では引いたのみにする
						facade.loginUser.storageBuildings.Remove(BuildingParameterDef.Get(Def<BuildingDef>.SafeGet(obj.buildingId), obj.level), 1);

						//リワードを条件に添って加算
						foreach (Reward r in x.items) {
							// Only ItemReward entries are added to the user's items, one per
							// reward.
							if (r is ItemReward) {
								var ir = r as ItemReward;
								facade.loginUser.items.Add(Def<ItemDef>.Get(ir.item.id), 1);
							}
						}
						BuildingExpansionConvertGetViewModel gvm = new BuildingExpansionConvertGetViewModel(x.items);
						var gwm = SingletonBehaviour<PanelManager>.Instance.Show<BasicPanel>("BuildingExpansionConvertGetPanel", gvm);
						gwm.OnRequestClose += () => gwm.Hide();
						m_isExecuteRecycle = true;
						global::Singleton<SoundManager>.I.PlaySE("011_jingle_pvpresult");
						//個数が一つでも余っていたら表示更新
						if (viewModel.convertCount > 0) {
							viewModel.isNowConvert = false;
							viewModel.SetDirty();
						}
						else {
							//選択初期化
							m_model.selectedItem = null;
							//メニュー非表示
							m_buildingConvertPanel.Hide();
							//一覧更新
							m_panel.gameObject.transform.localPosition = new Vector3(-8000, 0, 0);
							m_isInitialize = false;
							Session.current.isRecyclesLoaded = false;
							Session.current.isEvolutionsLoaded = false;
							m_wait = 1.0f;
							m_isReload = true;
						}
					}
				);
			};
			viewModel.OnClose += () => {
				// A conversion changed the lists, so the storage panel stays offscreen until the
				// reload finishes; without one, the saved position is restored.
				if (m_isExecuteRecycle)
				{
					m_panel.gameObject.transform.localPosition = new Vector3(-8000, 0, 0);
					m_isInitialize = false;
					Session.current.isRecyclesLoaded = false;
					Session.current.isEvolutionsLoaded = false;
					m_wait = 1.0f;
					m_isReload = true;
					m_isExecuteRecycle = false;
				}
				else
				{
					m_panel.gameObject.transform.localPosition = m_panelPosition;
				}

				//選択初期化
				m_model.selectedItem = null;
				//メニュー非表示
				m_buildingConvertPanel.Hide();
			};
		}

		private void ShowItemSmeltingPanel(EvolutionModel obj)
		{
			m_evomodel = new ItemSmeltingPanelViewModel(obj, facade.loginUser);
			m_itemSmeltingPanel = SingletonBehaviour<PanelManager>.Instance.Show<PanelBuildingConvert>("ItemSmeltingPanel", m_evomodel);

			// These child paths must exist in the ItemSmeltingPanel prefab, or Find returns null
			// and the .gameObject access throws.
			m_effect = m_itemSmeltingPanel.transform.Find("completable").gameObject;
			m_effect_success = m_itemSmeltingPanel.transform.Find("completable/animator/Scouring_all/Sucsess").gameObject;
			m_effect_failed = m_itemSmeltingPanel.transform.Find("completable/animator/Scouring_all/Miss").gameObject;

			// A z of 500 puts the effect behind the panel; Update later moves it to -100.
			m_effect.transform.localPosition = new Vector3(0, 0, 500);
			m_effect.SetActive(false);
			m_effect_success.SetActive(false);
			m_effect_failed.SetActive(false);

			m_evomodel.OnEvolution += (m) => {

                if (m_isPlayEvoSound == false) {
					//SE再生
					global::Singleton<SoundManager>.I.PlaySE("048_e_build_start");
					m_isPlayEvoSound = true;
				}


				// Setting state 1 before the request makes Update skip its normal work at once.
				m_isEvolutionState = 1;
				//実行
				global::Singleton<HttpManager>.I.ExecuteLaboEvolution(m_evomodel.model, m_building,
					delegate (EvolutionExecuteResponseModel x) {
						m_evolutionItemId = m_evomodel.model.evolutionItemId;
						m_evomodel.isEvolutionResult = x.isSucceed;
						if (m_evomodel.isEvolutionResult)
						{
							//対象アイテム減らす
							facade.loginUser.items.Sub(Def<ItemDef>.Get(m_evomodel.model.itemId), 1);
							//作成アイテム増やす
							facade.loginUser.items.Add(Def<ItemDef>.Get(m_evomodel.model.evolutionItemId), 1);
							// The reload flag is cleared here; OnEffectComplete sets
							// m_isEvolutionComplete after the effect, and Update then waits for
							// the new evolution list.
							m_isEvolutionComplete = false;
							Session.current.isEvolutionsLoaded = false;
							LoadEvolutionsList();
						}
						// The tween's oncomplete calls OnEffectComplete on this object after 3
						// seconds.
						iTween.ScaleTo(m_itemSmeltingPanel.gameObject, iTween.Hash("scale", Vector3.one, "time", 3.0f, "oncomplete", "OnEffectComplete", "oncompletetarget", this.gameObject));

						//コイン減らす
						facade.loginUser.coin -= m_evomodel.model.needCoin;
						Session.current.SetDirty();
						// Update brings the effect forward after this 0.1-second wait.
						m_wait = 0.1f;
						m_effect.transform.localPosition = new Vector3(0, 0, 500);
						m_effect.SetActive(false);
						m_effect_success.SetActive(false);
						m_effect_failed.SetActive(false);
						// The effect objects are turned off and then on again, so the success or
						// failure effect starts fresh on each attempt.
						m_effect.SetActive(true);
						m_effect_success.SetActive(m_evomodel.isEvolutionResult);
						m_effect_failed.SetActive(!m_evomodel.isEvolutionResult);
						m_evomodel.UpdateCoin();
						//ボタン用アップデート
						m_evomodel.SetDirty();
					}
				);
			};

			m_evomodel.OnClose += () => {
				m_model.selectedItem = null;
				m_isEvolutionState = 0;
				m_itemSmeltingPanel.Hide();
			};
		}

		protected void Close()
		{
			m_panel.Hide();
			this.Enter<InGameState>();
		}

		//合成エフェクト
		protected void OnEffectComplete()
		{
			//成否の判定
			m_isEvolutionComplete = m_evomodel.isEvolutionResult;

			//iTween掛け直し（アニメータ系が効かなかったため）
			iTween tw = m_itemSmeltingPanel.gameObject.GetComponent<iTween>();
			// The finished tween component is destroyed so that the next ScaleTo starts on a clean
			// object.
			if (tw != null)
			{
				GameObject.Destroy(tw);
			}

			if (m_isEvolutionComplete)
			{
				//成功
				global::Singleton<SoundManager>.I.PlaySE("056_e_build_ex");
			}
			else
			{
				//失敗
				global::Singleton<SoundManager>.I.PlaySE("052_e_build_down", 4.0f);
				// On failure, the smelting flags are reset at once and the sound guard is released
				// so another attempt plays the start sound.
				m_evomodel.InitFlags();
				m_evomodel.SetDirty();
				m_isPlayEvoSound = false;
			}

			// Chains to OnComplete after another 1.5 seconds.
			iTween.ScaleTo(m_itemSmeltingPanel.gameObject, iTween.Hash("scale", Vector3.one, "time", 1.5f, "oncomplete", "OnComplete", "oncompletetarget", this.gameObject));
		}

		protected void OnComplete()
		{
			// Returns the effect to its hidden state, so the next attempt starts from the same
			// setup as ShowItemSmeltingPanel.
			m_effect.transform.localPosition = new Vector3(0, 0, 500);
			m_effect.SetActive(false);
			m_effect_success.SetActive(false);
			m_effect_failed.SetActive(false);
			m_evomodel.InitFlags();
			m_evomodel.SetDirty();

			//iTween掛け直し（アニメータ系が効かなかったため）
			iTween tw = m_itemSmeltingPanel.gameObject.GetComponent<iTween>();
			if (tw != null)
			{
				GameObject.Destroy(tw);
			}
			m_isPlayEvoSound = false;
		}

		protected void LoadRecyclesList()
		{
			// The flag both skips repeated requests and tells Update when the response has
			// arrived.
			if (Session.current.isRecyclesLoaded == false)
			{
				global::Singleton<HttpManager>.I.GetRecycleList(m_building.buildingId,
					delegate (RecycleResponseModel x) {
						Session.current.recycles = x.recycleList;
						Session.current.isRecyclesLoaded = true;
					}
				);
			}
		}

		protected void LoadEvolutionsList()
		{
			if (Session.current.isEvolutionsLoaded == false)
			{
				global::Singleton<HttpManager>.I.GetEvolutionList(m_building.buildingId,
					delegate (EvolutionResponseModel x) {
						Session.current.evolutions = x.evolutionList;
						Session.current.isEvolutionsLoaded = true;
					}
				);
			}
		}

	}
}
