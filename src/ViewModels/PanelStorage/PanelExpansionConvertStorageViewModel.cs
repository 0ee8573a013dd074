/*
 * Storage panel variant for conversion. Depending on the shared tab type, it lists either
 * evolution items with a positive count or recycle records whose building id is above zero, both
 * read from the grid session. Acting on the selected entry either raises OnItemSmelting for an
 * evolution item, raises OnConvertBuilding for a building, or opens an info window for a building.
 * The tab type is reset when the panel is constructed.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using President.Models;
using President.Models.Defs;
using President.Grid;
using President.Views;

namespace President.ViewModels.PanelStorage {
	
	public class PanelExpansionConvertStorageViewModel : PanelStorageViewModel {
		/// <summary>
		/// The backing delegates start as empty lambdas, so invoking them needs no null check even
		/// when there are no subscribers.
		/// </summary>
		private System.Action<EvolutionModel> OnItemSmeltingValue = (EvolutionModel m) => { };
		private System.Action<RecycleModel> OnConvertBuildingValue = (RecycleModel m) => { };

		/// <summary>
		/// Add and remove are synchronized so that concurrent subscriptions do not lose handlers
		/// from the combined delegate.
		/// </summary>
		public event System.Action<EvolutionModel> OnItemSmelting {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { OnItemSmeltingValue += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { OnItemSmeltingValue -= value; }
		}
		public event System.Action<RecycleModel> OnConvertBuilding {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { OnConvertBuildingValue += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { OnConvertBuildingValue -= value; }
		}

		public PanelExpansionConvertStorageViewModel(UserModel user, bool openBuildingStorage) : base(user, openBuildingStorage) {
			this.ResetTabType();
		}

		public override IEnumerable<ViewModel> GetItemView() {
			if (PanelStorageViewModel.s_tabType == PanelStorageViewModel.TabType.ITEM) {
				return (from x in SingletonBehaviour<GridFacade>.Instance.session.evolutions.Where((EvolutionModel x) => { return x.count > 0; })
					select new EvolutionItemViewModel(this, new ItemModel(Def<ItemDef>.Get(x.itemId), x.count), x, m_user)).Cast<ViewModel>();
			}
			return (from r in SingletonBehaviour<GridFacade>.Instance.session.recycles.Where((RecycleModel r) => { return r.buildingId > 0; })
				select new BuildingRecycleViewModel(this, r)).Cast<ViewModel>();
		}

		/// <summary>
		/// Info applies only to building entries, and any other selection is ignored.
		/// </summary>
		protected void OnInfo() {
			var building = selectedItem as BuildingRecycleViewModel;
			if (building == null) { return; }

			var info = new InfoWindowViewModel(building.model);
			SingletonBehaviour<PanelManager>.Instance.Show<BasicPanel>("InfoWindowPanel", info);
		}

		protected void OnSell() {
			var item = selectedItem as EvolutionItemViewModel;
			if (item != null) { this.OnItemSmeltingValue(item.evolution); }
		}

		protected void OnConvert() {
			var item = selectedItem as BuildingRecycleViewModel;
			if(item != null) { this.OnConvertBuildingValue(item.recycle); }
		}

		/// <summary>
		/// Rebuilds the list from the session on every read just to test whether it is empty.
		/// </summary>
		public override bool hasNotItem { get { return !this.GetItemView().Any(); } }
		public bool isSelectedItem { get { return selectedItem != null; } }
	}
}
