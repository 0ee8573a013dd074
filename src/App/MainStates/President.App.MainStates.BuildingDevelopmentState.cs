/*
 * Drives the development screen for one building: it loads that building's lab and development
 * lists from the server, then reveals and refreshes the panel. Setup must run before the state is
 * entered, because it resets the shared Session flags and starts a one-second countdown to the
 * requests. EnterImpl builds the view model, wires its close, reload and boost requests, and parks
 * the panel at a far position. Update then polls Session flags each frame to reveal the panel,
 * send the requests, show development results and open the acquired-building panel.
 */
namespace President.App.MainStates
{
	using System;
	using UnityEngine;
	using President.Binders;
	using President.Models;
	using President.Models.Defs;
	using President.ViewModels;
	using President.ViewModels.PanelStorage;
	using President.Views;

	public class BuildingDevelopmentState : PlayingState
	{
		private BasicPanel m_panel;

		private PanelBuildingDevelopmentViewModel m_model;

		private BuildingModel m_building;

		private bool m_isInitialize;

		/// <summary>
		/// Set when the panel is revealed, so that the next frame that sees the panel Showed
		/// refreshes the lab data.
		/// </summary>
		private bool m_isUpdatelabo;

		private bool m_isReload;

		/// <summary>
		/// Seconds left before the list requests go out while m_isReload is set.
		/// </summary>
		private float m_wait;

		/// <summary>
		/// Time gathered while openGetBuildingPanel is set. Only Setup resets it, so once it passes
		/// 0.3 a later request opens the panel on its first frame.
		/// </summary>
		private float m_Count;

		/// <summary>
		/// Position saved in EnterImpl and restored when both lists have loaded.
		/// </summary>
		private Vector3 m_panelPosition;

		private bool m_boost;

		private BasicPanel m_getPanel;

		public BuildingDevelopmentState()
		{
		}

		/// <summary>
		/// Clears the shared development list and every loaded flag, including the per-building
		/// flag keyed by the id string, so Update cannot reveal the panel with data left by an
		/// earlier building.
		/// </summary>
		public void Setup(BuildingModel building)
		{
			this.m_building = building;
			this.m_isInitialize = false;
			this.m_isUpdatelabo = false;
			Session.current.developBuildongs.Clear();
			Session.current.isLabosLoaded = false;
			Session.current.isDevelopBuildongsLoaded = false;
			Session.current.setIsDevelopBuildongsLoadedDic(this.m_building.def.id.ToString(), false);
			this.m_isReload = true;
			this.m_wait = 1f;
			Session.current.openGetBuildingPanel = false;
			Session.current.openGetBuildingPanelId = 0;
			Session.current.isDevelopBuildongsBoost = false;
			this.m_Count = 0f;
		}

		protected override void EnterImpl()
		{
			this.m_model = new PanelBuildingDevelopmentViewModel(this.facade.loginUser, this.m_building);
			this.m_basePanel = (this.m_panel = GameUI.Instance.ShowBuildingDevelopment());
			this.m_panel.GetComponent<BindingContext>().SetViewModel(this.m_model);
			// Scales the present button up and back in a loop, so it keeps pulsing while the
			// screen is open.
			iTween.ScaleTo(this.m_panel.transform.FindChild("Window/Panel/DevelopmentLevel/tabbase/Normal/arrow1/PresentButton").GetComponent<tk2dSprite>().gameObject, iTween.Hash(new object[] { "scale", new Vector3(2.5f, 1.4f, 1f), "time", 0.35f, "easetype", iTween.EaseType.easeOutQuad, "looptype", iTween.LoopType.pingPong }));
			this.m_model.OnRequestClose += new Command(this.Close);
			this.m_model.OnRequestReload += new Command(this.Reload);
			this.m_model.OnDevelopBoost += new Action<DevelopBuildingModel>(this.Boost);
			this.m_model.ResetItems();
			this.m_panelPosition = this.m_panel.gameObject.transform.localPosition;
			// Holds the panel at a far x position until Update sees both lists loaded and restores
			// m_panelPosition.
			this.m_panel.gameObject.transform.localPosition = new Vector3(-8000f, 0f, 0f);
			this.panels.Manage(this.m_basePanel);
		}

		protected override void Update()
		{
			base.Update();
			// When a boost is flagged, the frame only clears the flag and marks the model dirty,
			// and the normal checks wait for the next frame.
			if (!Session.current.isDevelopBuildongsBoost)
			{
				// This runs before the reveal check below, so the lab refresh comes at least one
				// frame after the reveal.
				if (this.m_isUpdatelabo && this.m_panel.Status == Panel.PanelStatus.Showed)
				{
					this.m_isUpdatelabo = false;
					this.m_model.UpdateLabos();
					this.m_model.SetDirty();
				}
				// The reveal needs both server lists loaded and the panel already Showed;
				// m_isInitialize stops it from repeating until Reload clears it.
				if (Session.current.isLabosLoaded && Session.current.isDevelopBuildongsLoaded && !this.m_isInitialize && this.m_panel.Status == Panel.PanelStatus.Showed)
				{
					this.m_isUpdatelabo = true;
					this.m_panel.gameObject.transform.localPosition = this.m_panelPosition;
					this.m_panel.Show();
					this.m_isInitialize = true;
				}
				if (this.m_isReload)
				{
					// For example, starting from 1 at about 60 frames a second, the requests go
					// out after about 60 frames.
					this.m_wait -= Time.deltaTime;
					if (this.m_wait <= 0f)
					{
						this.m_isReload = false;
						// The two requests complete independently, and the reveal above waits for
						// both flags, whatever order they arrive in.
						Singleton<HttpManager>.I.GetDevelopLaboList((BuidingLaboResponseModel x) => {
							Session.current.labos = x.labos;
							Session.current.isLabosLoaded = true;
						});
						Singleton<HttpManager>.I.GetDevelopBuildingList(this.m_building.def.id, (DevelopBuidingResponseModel x) => {
							Session.current.developBuildongs = x.developBuildings;
							Session.current.isDevelopBuildongsLoaded = true;
							Session.current.setDevelopBuildongsDic(this.m_building.def.id.ToString(), x.developBuildings);
							Session.current.setIsDevelopBuildongsLoadedDic(this.m_building.def.id.ToString(), true);
						});
					}
				}
				// A completed development hides the panel for the moment and lets the model show
				// the result.
				if (Session.current.isDevelopBuildongsComplete)
				{
					Session.current.isDevelopBuildongsComplete = false;
					this.m_panel.HideTemporary();
					this.m_model.DispDevInfo();
				}
				if (Session.current.openGetBuildingPanel)
				{
					// Delays the acquired-building panel until more than 0.3 seconds have
					// gathered, then opens it for the stored building parameter id and plays a
					// jingle.
					float mCount = this.m_Count;
					this.m_Count = mCount + Time.deltaTime;
					if (this.m_Count > 0.3f)
					{
						Session.current.openGetBuildingPanel = false;
						BuildingDevelopmentGetViewModel def = new BuildingDevelopmentGetViewModel(Def<BuildingParameterDef>.Get(Session.current.openGetBuildingPanelId));
						def.OnRequestClose += new Command(this.CloseGetPanel);
						this.m_getPanel = SingletonBehaviour<PanelManager>.Instance.Show<BasicPanel>("BuildingDevelopmentGetPanel", def);
						Singleton<SoundManager>.I.PlaySE("011_jingle_pvpresult", -1f, 0f, false);
					}
				}
			}
			else
			{
				Session.current.isDevelopBuildongsBoost = false;
				this.m_model.SetDirty();
			}
		}

		public override void OnBack()
		{
			if (!base.ViewPanelsHide())
			{
				this.Close();
			}
		}

		protected void Boost(DevelopBuildingModel obj)
		{
			// Marks the boost as started from the list and clears any earlier completion before
			// handing the building and the chosen development to the UI.
			Session.current.isDevelopBuildongsBoostFromList = true;
			Session.current.isDevelopBuildongsComplete = false;
			GameUI.Instance.DevelopBuildingDevelopBoostBuilding(this.m_building, obj);
		}

		protected void Close()
		{
			this.m_panel.Hide();
			base.Enter<InGameState>();
		}

		protected void CloseGetPanel()
		{
			// Before the first reveal this does nothing, so the acquired-building panel stays
			// open.
			if (this.m_isInitialize)
			{
				Transform transforms = GameUI.Instance.GUICamera.transform;
				int num = 1;
				// Sends one star from the GUI camera toward the present target for the building
				// that was acquired.
				Singleton<ExpStarController>.I.AddDevelopmentBuildingUIStarToPresent(transforms, num, Def<BuildingParameterDef>.Get(Session.current.openGetBuildingPanelId).building, false);
				this.m_getPanel.Hide();
			}
		}

		/// <summary>
		/// Hides the panel again and repeats Setup's load reset, but keeps the current development
		/// list and the get-panel flags.
		/// </summary>
		protected void Reload()
		{
			this.m_model.selectedItem = null;
			this.m_panel.gameObject.transform.localPosition = new Vector3(-8000f, 0f, 0f);
			this.m_isInitialize = false;
			Session.current.isLabosLoaded = false;
			Session.current.isDevelopBuildongsLoaded = false;
			Session.current.setIsDevelopBuildongsLoadedDic(this.m_building.def.id.ToString(), false);
			this.m_isReload = true;
			this.m_wait = 1f;
		}
	}
}
