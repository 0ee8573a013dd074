/*
 * Drives the development panel for one building. It finds the session lab whose buildingId matches
 * the building and lists each develop-building entry with a positive param id as an item. For the
 * selected item it opens an info or level-up sub-panel. Each sub-panel's view model reports
 * delivery, start, boost and completion back to handlers here, which call the user model, play
 * sound effects and mark models dirty. Completion hides the sub-panel and fires OnRequestReload.
 * The highest level among develop-building entries caps lab level-ups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using President.Models;
using President.Grid;
using President.Views;

//建設所
namespace President.ViewModels.PanelStorage
{
	public class PanelBuildingDevelopmentViewModel : PanelStorageViewModel
	{
		private BuildingModel m_building;
		
		private BuildingLaboModel m_labo;
		
		private BuildingDevelopmentInfoViewModel m_infoModel;
		private BuildingDevelopmentLevelUpViewModel m_levelupModel;
		
		private BasicPanel m_infoPanel;
		private BasicPanel m_levelupPanel;

		/// <summary>
		/// Invoked by both completion handlers right after their sub-panel is hidden.
		/// </summary>
		public Command OnRequestReload = () => {};




		//建設・建物のブーストアクション
		public Action<DevelopBuildingModel> OnDevelopBoost = (x) => {};


		/// <summary>
		/// m_building is assigned before UpdateLabos because the lab lookup filters on its
		/// buildingId.
		/// </summary>
		public PanelBuildingDevelopmentViewModel (UserModel user, BuildingModel building)
			: base(user, true)
		{
			m_building = building;

			UpdateLabos();
		}


		public void UpdateLabos () {
			// The lab is looked up before ResetItems because GetItemView hands m_labo to every
			// item it builds.
			m_labo = SingletonBehaviour<GridFacade>.Instance.session.labos.Where(l => l.buildingId == m_building.buildingId).Choose();
			ResetItems();
		}

		public override IEnumerable<ViewModel> GetItemView ()
		{
			// Entries with buildingParamId of zero or below are skipped. Each remaining entry gets
			// a new BuildingDevViewModel tied to this panel and the current lab.
			var view = SingletonBehaviour<GridFacade>.Instance.session.developBuildongs.Where(b => b.buildingParamId > 0).Select (b => new BuildingDevViewModel(this, b, m_labo)).Cast<ViewModel>();
			return view;
		}




		//ボーストボタン反応
		protected void OnBoost() {
			// Does nothing when nothing is selected or the selection is not a
			// BuildingDevViewModel.
			var e = this.selectedItem as BuildingDevViewModel;
			if (e == null) return;

			this.OnDevelopBoost(e.dev);
		}
		
		protected void OnInfo ()
		{
			var e = this.selectedItem as BuildingDevViewModel;
			if (e == null) return;
			
			// The info window gets whatever GetTemporary returns for the last param of the
			// selected item's model.
			var model = new InfoWindowViewModel (e.model.GetLastParam ().GetTemporary());
			SingletonBehaviour<PanelManager>.Instance.Show<BasicPanel>("InfoWindowPanel",model	);
		}


		/// <summary>
		/// Public wrapper so callers outside the class can open the info panel for the current
		/// selection.
		/// </summary>
		public void DispDevInfo(){
			
			OnDevInfo ();

		}

		protected void OnDevInfo() {
			var e = this.selectedItem as BuildingDevViewModel;
			if (e == null) return;
			
			// The model and panel are kept in fields so the delivery handler can mark this model
			// dirty and the completion handler can hide this panel.
			m_infoModel = new BuildingDevelopmentInfoViewModel(e.dev, this.m_user);
			
			m_infoModel.OnDevelopBuildingDelivery      += this.OnDevelopBuildingDelivery;
			m_infoModel.OnDevelopBuildingDevelop       += this.OnDevelopBuildingDevelop;
			m_infoModel.OnDevelopBuildingDevelopBoost  += this.OnDevelopBuildingDevelopBoost;
			m_infoModel.OnDevelopBuildingDevelopComplete += this.OnDevelopBuildingDevelopComplete;
			m_infoPanel = SingletonBehaviour<PanelManager>.Instance.Show<BasicPanel>("BuildingDevelopmentInfoPanel", m_infoModel);
			
			// ずっと上にいてほしいので z=900 につける
			m_infoPanel.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 900.0f);
		}

		//現在の最高Lvを探す。
		protected int GetLaboMaxLabel(){

			// Starts at zero and keeps the highest entry level. Levels 1, 3 and 2 give 3, and no
			// entries give 0.
			int maxLevel =  0;
			foreach(var tmp 	in SingletonBehaviour<GridFacade>.Instance.session.developBuildongs){
	
				if(maxLevel < tmp.level ){
					maxLevel = tmp.level;
				}
			}

			return maxLevel;

		}

		//現在の所のLvが最大か？
		protected bool isLaboMaxLabel(){
			// A missing lab counts as maxed. Otherwise, with entries topping out at level 3, a lab
			// at level 3 is maxed and one at level 2 is not.
			if (m_labo == null || m_labo.level >= GetLaboMaxLabel ()) {
				return true;
			}

			return false;
		}

		protected void OnLevelUp() {

			//現在レベルが最大の場合は以後警告を挙げて処理を終了する。
			if (isLaboMaxLabel ()) {

				// The alert's OK handler does nothing, and the method returns without building a
				// level-up model.
				SingletonBehaviour<PanelManager>.Instance.Show<PanelGeneralAlert>("GeneralAlertPanel", p => {
					p.message = "これ以上レベルを上げることはできません";
					p.OnOk += () => { };
				});

				return;

			} else {


				// Reached only with a non-null lab, because a null lab counts as maxed above.
				m_levelupModel = new BuildingDevelopmentLevelUpViewModel(this.m_labo, this.m_user);
				
				m_levelupModel.OnLaboDelivery  += this.OnLaboDelivery;
				m_levelupModel.OnLaboDevelop   += this.OnLaboDevelop;
				m_levelupModel.OnLaboDevelopBoost += this.OnLaboDevelopBoost;
				m_levelupModel.OnLaboDevelopComplete += this.OnLaboDevelopComplete;
				m_levelupPanel = SingletonBehaviour<PanelManager>.Instance.Show<BasicPanel>("BuildingDevelopmentLevelUpPanel", m_levelupModel);
				
				// ずっと上にいてほしいので z=900 につける
				m_levelupPanel.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 900.0f);
	
			}
		}
		/// <summary>
		/// Laboの建設開始
		/// </summary>
		/// <param name="labo">Labo.</param>
		private void OnLaboDevelop(BuildingLaboModel labo) {

			SoundManager.I.PlaySE("031_e_coin_time_crunch");

			this.m_user.LaboDevelopStart(labo, m_building);
		}
		
		/// <summary>
		/// Laboの施設ブーストで使用.
		/// </summary>
		/// <param name="labo">Labo.</param>
		private void OnLaboDevelopBoost(BuildingLaboModel labo) {

			GameUI.Instance.LaboDevelopBoostBuilding(m_building, labo);
		}
		
		private void OnLaboDevelopComplete(BuildingLaboModel labo) {

			// Clears the selection before completing. m_levelupPanel is assigned only in
			// OnLevelUp, so this handler depends on that panel having been opened.
			this.selectedItem = null;
			this.m_user.LaboDevelopComplete(labo, m_building);
			this.m_levelupPanel.Hide();
			OnRequestReload();
		}
		
		/// <summary>
		/// Laboのリソース反映
		/// </summary>
		/// <param name="labo">Labo.</param>
		/// <param name="price">Price.</param>
		private void OnLaboDelivery(BuildingLaboModel labo, PriceModel price) {

			// The lab delivery goes through only when the user can pay. Either way, the level-up
			// model is marked dirty afterwards.
			var payable = this.m_user.IsPayable(price);

			if (payable){

				SoundManager.I.PlaySE("027_tap_bcoin_get");
				this.m_user.LaboDelivery(labo, price, m_building);
			}else{

				GameUI.Instance.ShowInsufficient(payable);

			}
				this.m_levelupModel.SetDirty();

		}

		#region DevelopBuilding
		private void OnDevelopBuildingDevelop(DevelopBuildingModel dev) {

			SoundManager.I.PlaySE("031_e_coin_time_crunch");
			this.m_user.DevelopBuildingStart(dev, m_building);
			this.SetDirty();
		}

		private void OnDevelopBuildingDevelopBoost(DevelopBuildingModel dev) {

			GameUI.Instance.DevelopBuildingDevelopBoostBuilding(m_building, dev);
			this.SetDirty();
		}

		private void OnDevelopBuildingDevelopComplete(DevelopBuildingModel dev) {

			this.m_user.DevelopBuildingDevelopComplete(dev, m_building);
			this.m_infoPanel.Hide();
			OnRequestReload();
			// The session flags are set after the reload request and name the completed entry's
			// buildingParamId.
			Session.current.openGetBuildingPanel = true;
			Session.current.openGetBuildingPanelId = dev.buildingParamId;

		}
		
		/// <summary>
		/// Same pay check as OnLaboDelivery, but it marks both the info model and this panel dirty.
		/// </summary>
		private void OnDevelopBuildingDelivery(DevelopBuildingModel dev, PriceModel price) {

			var payable = this.m_user.IsPayable(price);
			if (payable){
				
				SoundManager.I.PlaySE("027_tap_bcoin_get");
				this.m_user.DevelopBuildingDelivery(dev, price, m_building);
			}else{
				
				GameUI.Instance.ShowInsufficient(payable);
			}

			this.m_infoModel.SetDirty();
			this.SetDirty();
		}

		#endregion

		#region label
		/// <summary>
		/// レベル1か
		/// </summary>
		/// <value><c>true</c> if this instance is labo level1; otherwise, <c>false</c>.</value>
		public bool isLaboLevel1{
			// Returns false when the lab is maxed or missing. Otherwise it returns true if the lab
			// is completable or at level 1.
			get{ 
				// 現在最高Lvのを表示している場合は Level表示を行わない
				if (isLaboMaxLabel ()) {
					
					return false;
					
				} else {

					if (m_labo != null) {
						if (m_labo.isCompletable) {
							
							return true;
						} else {
							
							return m_labo.level == 1;
						}
					}

					return false;
				}
			}
		}
		/// <summary>
		/// Lvel2以上か
		/// </summary>
		public bool isLevel2{
			get{ 				
				// isLevel2 through isLevel5 are thresholds, and isLevelLimit is true from level 6
				// up. A lab at level 4 makes isLevel2 through isLevel4 true and the rest false.
				return m_labo != null ? m_labo.level >= 2 : false;
			}
		}
		
		/// <summary>
		/// Lvel3以上か
		/// </summary>
		public bool isLevel3{
			get{ 				
				return m_labo != null ? m_labo.level >= 3 : false;
			}
		}
		
		/// <summary>
		/// Lvel4以上か
		/// </summary>
		public bool isLevel4{
			get{ 				
				return m_labo != null ? m_labo.level >= 4 : false;
			}
		}
		
		/// <summary>
		/// Lvel5以上か
		/// </summary>
		public bool isLevel5{
			get{ 				
				return m_labo != null ? m_labo.level >= 5 : false;
			}
		}

		/// <summary>
		/// Lvel6以上か
		/// </summary>
		public bool isLevelLimit{
			get{ 				
				return m_labo != null ? m_labo.level > 5 : false;
			}
		}
	
		
		/// <summary>
		/// 現在のLvを返す
		/// </summary>
		/// <value>The labo level.</value>
		public string laboLevel{
			get{
				// Empty text when no matching lab was found.
				return m_labo != null ? m_labo.level.ToString() : string.Empty;
			}
		}
		

		
		#endregion

		public int presentUpdate { get { return 1; } }

	}
}
