/*
 * Presents one building under development: its definition, timer, delivery progress and the list
 * of required prices, each as a BuildingDevelopmentPriceViewModel. The constructor turns the
 * model's coin, gold, point and item needs into price entries and wires their selection so one
 * entry is flagged at a time. A delivery from an entry passes through OnPriceDelivery, which may
 * move the selection, and then out to the delivery callback. Develop, boost and complete commands
 * are forwarded with the model through the Action fields set by the owner.
 */
using UnityEngine;
using President.Models;
using President.Models.Defs;
using System.Collections.Generic;
using System;
using System.Linq;

namespace President.ViewModels
{
	public class BuildingDevelopmentItemViewModel : ViewModel
	{
		public BuildingDevelopmentItemViewModel(Models.DevelopBuildingModel b, Models.UserModel u, System.Action<Models.DevelopBuildingModel, Models.PriceModel> delivery, System.Action<Models.DevelopBuildingModel> develop , System.Action<Models.DevelopBuildingModel> developBoost , System.Action<Models.DevelopBuildingModel> developComplete)
		{
			m_user = u;
			m_dev = b;
			m_price = new Models.PriceModel(b.needCoin, b.needGold, b.needPoint, b.needItems);
			m_building = Def<BuildingParameterDef>.SafeGet(b.buildingParamId);
			// Internal handlers are attached before the owner's callbacks, and each one forwards
			// m_dev to the matching Action field.
			this.OnDevelop += this._OnDevelop;
			this.OnDevelopComplete += this._OnDevelopComplete;
			this.OnDevelopBoost += this._OnDevelopBoost;
			this.OnDevelopBuildingDelivery += delivery;
			this.OnDevelopBuildingDevelop += develop;
			this.OnDevelopBuildingDevelopBoost += developBoost;
			this.OnDevelopBuildingDevelopComplete += developComplete;

			// Stays true until the first delivery goes through OnPriceDelivery.
			progressImmediate = true;

			m_needPrice = m_price.GetPriceSpriteRepresentations().Select(x => new BuildingDevelopmentPriceViewModel(x, m_user, m_dev, OnPriceDelivery)).ToList();

			foreach(BuildingDevelopmentPriceViewModel select in m_needPrice ){
				// Selecting an entry clears the flag on the previous one, so only the latest
				// selection keeps isSelect set.
				select.OnSelect += () => {
					if( selectedItem != null){
						selectedItem.isSelect = false;
					}
					selectedItem = select;
					selectedItem.isSelect = true;
					SetDirty();
				};
			}
		}

		public event Command OnSelect = () => { };
		public event Command OnDevelop = () => { };
		public event Command OnDevelopComplete = () => { };
		public event Command OnDevelopBoost = () => { };
		public System.Action<Models.DevelopBuildingModel, Models.PriceModel> OnDevelopBuildingDelivery = (x,y) => {};
		public System.Action<Models.DevelopBuildingModel> OnDevelopBuildingDevelop = (x) => {};
		public System.Action<Models.DevelopBuildingModel> OnDevelopBuildingDevelopBoost = (x) => {};
		public System.Action<Models.DevelopBuildingModel> OnDevelopBuildingDevelopComplete = (x) => {};
	
		public BuildingDevelopmentPriceViewModel selectedItem {
			get;
			protected set;
		}
		public bool isLocked {
			get { return false; }
		}
		public bool isDevlopping {
			get { return (!isLocked && m_dev.isdeveloping && !m_dev.isCompletable); }
		}
		public bool isDevlopCompletable {
			get { return (!isLocked && m_dev.isdeveloping && m_dev.isCompletable); }
		}
		public TimeSpan remainingTime {
			get { return m_dev.remainingTime; }
		}
		public float currentTimeCount {
			// Seconds elapsed since development started, measured against TimeProvider.time.
			get { return (float)(TimeProvider.time - m_dev.developmentAt).TotalSeconds; }
		}
		public float totalTimeCount {
			get { return (float)m_dev.developmentTime.TotalSeconds ; }
		}
		public float currentDeliveryCount {
			// Each entry adds its delivered fraction, so a fully delivered entry counts as 1, and
			// totalDeliveryCount is the number of entries.
			get { return m_needPrice.Sum(x => x.deliveriedCount / (float)x.num); }
		}
		public float totalDeliveryCount {
			get { return m_needPrice.Count(); }
		}
		public string currentDeliveryPercent {
			// Average fraction as a floored percent: with two entries at 0.5 and 1.0 the sum is
			// 1.5, and 1.5 * 100 / 2 gives "75%".
			get { return string.Format("{0:D}%",Mathf.FloorToInt(currentDeliveryCount * 100 / totalDeliveryCount)); }
		}
		public bool isSelected {
			get { return selectedItem != null; }
		}
		public bool canDevelop {
			get { return m_dev.isDevelopmentable; }
		}
		public bool isDeliveried {
			get { return m_dev.isDeliveried; }
		}
		public List<BuildingDevelopmentPriceViewModel> needPrice {
			get { return m_needPrice; }
		}
		public SpriteRepresentation image {
			get { return m_building.building.icon; }
		}
		public string title {
			get { return m_building.building.name; }
		}
		public bool isSR {
			get { return m_building.building.activeSkill != null; }
		}
		protected void OnInfo() {
			InfoWindowViewModel infoWindow = new InfoWindowViewModel(m_building);
			Views.PanelManager.Instance.Show<BasicPanel>("InfoWindowPanel",infoWindow);
		}
		public string gridSprite {
			get { 
				{
					// Puts the smaller dimension first and encodes the two as digits: a 3x2 shape
					// becomes (2,3) and key 23. Keys absent from s_gridSprites give "__INVALID".
					Vector2 shape = m_building.building.shape;
					if (shape.y < shape.x)
					{
						shape = new Vector2(shape.y, shape.x);
					}
					int shapeNum = Round.ToInt(shape.x * 10) + Round.ToInt(shape.y);
					return (s_gridSprites.ContainsKey(shapeNum)) ? s_gridSprites[shapeNum] : "__INVALID";
				}
			}
		}
		public string range {
			get
			{
				// Placed buildings report their actual effect area. Otherwise the size is the
				// effect range added on both sides of the shape, so range (1,1) around a 2x2 shape
				// gives "4x4".
				if (this.m_building is Models.IBuildingModel)
				{
					var placableArea = (Models.IBuildingModel)this.m_building;
					Models.RectArea area = (Models.RectArea)placableArea.GetEffectArea();
					return string.Format("{0}x{1}", area.width, area.height);
				}
				else
				{
					var eRange = this.m_building.GetEffectRange();
					var shape = Models.IHasBuildingParameterExtensions.GetShape(this.m_building, false);
					return string.Format("{0}x{1}", ((eRange.x * 2) + shape.x), ((eRange.y * 2) + shape.y));
				}
			}
		}
		public List<FieldTypeViewModel> fieldTypeIcons {
			get
			{
				List<FieldTypeViewModel> list = Enumerable.ToList<FieldTypeViewModel>(Enumerable.Empty<FieldTypeViewModel>());
				// With no placeable field types the list is empty. Otherwise there is one icon per
				// type, and canMulti buildings get an extra entry from field type def 1 carrying
				// the VS icon.
				if (this.m_building.building.placableFieldType.IsNullOrEmpty<Models.Defs.FieldTypeDef>()){
					return list;
				}
				list = Enumerable.ToList<FieldTypeViewModel>(
					Enumerable.Select<Models.Defs.FieldTypeDef, FieldTypeViewModel>(this.m_building.building.placableFieldType, (Models.Defs.FieldTypeDef x) => new FieldTypeViewModel(x))
				);
				if (!this.m_building.building.canMulti)
				{
					return list;
				}
				FieldTypeViewModel fieldTypeViewModel = new FieldTypeViewModel(Def<Models.Defs.FieldTypeDef>.Get(1));
				fieldTypeViewModel.SetVsIcon("CB_UI_Icon_AttributeVS01_A_001");
				list.Add(fieldTypeViewModel);
				return list;
			}
		}
		public SpriteRepresentation icon {
			get { return m_building.building.icon; }
		}
		public int developCount {
			get; private set;
		}
		public bool progressImmediate {
			get; private set;
		} 
		private void OnPriceDelivery(BuildingDevelopmentPriceViewModel viewModel, Models.PriceModel price){

			// Ignores reports with nothing pending. This runs from the entry's delivery handler
			// before that handler resets deliveryCount, so the pending count can still be read
			// here.
			if (viewModel.deliveryCount <= 0) {
				return;
			}
			// When this delivery covers exactly what remains, the selection moves to the first
			// other entry not yet delivered, or to null if none is left.
			if( viewModel.deliveryCount == viewModel.num - viewModel.deliveriedCount){
				if( selectedItem != null) selectedItem.isSelect = false;
				selectedItem = m_needPrice.Where(x => { return (!x.isDeliveried && (x != viewModel)); }).FirstOrDefault();
				if( selectedItem != null){
					selectedItem.isSelect = true;
				}

			}
			progressImmediate = false;
			OnDevelopBuildingDelivery(m_dev,price);
		}

		private void _OnDevelop(){
			// Counts the develop commands issued through this view model during its lifetime.
			developCount ++;
			OnDevelopBuildingDevelop(m_dev);
		}
		private void _OnDevelopComplete(){
			OnDevelopBuildingDevelopComplete(m_dev);
		}
		private void _OnDevelopBoost(){
			OnDevelopBuildingDevelopBoost(m_dev);
		}
		protected Models.UserModel m_user;
		protected Models.DevelopBuildingModel m_dev;
		protected Models.Defs.BuildingParameterDef m_building;
		protected Models.PriceModel m_price;
		/// <summary>
		/// Keyed by the smaller dimension times ten plus the larger dimension, as computed in
		/// gridSprite.
		/// </summary>
		private static Dictionary<int, string> s_gridSprites = new Dictionary<int, string>() {
			{11, "CB_UI_Sign_Grid01_A_001"},{12 , "CB_UI_Sign_Grid02_A_001"},{13 , "CB_UI_Sign_Grid09_A_001"},
			{22, "CB_UI_Sign_Grid03_A_001"},{23 , "CB_UI_Sign_Grid04_A_001"},{24 , "CB_UI_Sign_Grid08_A_001"},
			{33, "CB_UI_Sign_Grid05_A_001"},{34 , "CB_UI_Sign_Grid06_A_001"},{44 , "CB_UI_Sign_Grid07_A_001"},{48 , "CB_UI_Sign_Grid10_A_001"}
		};
		protected List<BuildingDevelopmentPriceViewModel> m_needPrice;
	}

}
