/*
 * Wraps one BuildingDevelopmentItemViewModel for a development building and relays its actions
 * outward. The constructor gives the item this class's private handlers as callbacks. Each
 * delivery, develop, boost or completion then reaches the matching public Action field with the
 * model, and this view model is marked dirty.
 */
using UnityEngine;
using System;

namespace President.ViewModels
{
	public class BuildingDevelopmentInfoViewModel : ViewModel
	{
		public BuildingDevelopmentInfoViewModel(Models.DevelopBuildingModel b, Models.UserModel u)
		{
			selectDevelopment = new BuildingDevelopmentItemViewModel(b, u, OnSelectItemDelivery, OnDevelop, OnDevelopBoost, OnDevelopComplete);
		}

		public event Command OnRequestClose = () => { };
		public event Command OnRequestBack = () => { };
		/// <summary>
		/// These are Action fields rather than events, so owners assign or combine handlers
		/// directly, and the no-op defaults let the relays call them without null checks.
		/// </summary>
		public System.Action<Models.DevelopBuildingModel,Models.PriceModel> OnDevelopBuildingDelivery = (x,y) => {};
		public System.Action<Models.DevelopBuildingModel> OnDevelopBuildingDevelop = (x) => {};
		public System.Action<Models.DevelopBuildingModel> OnDevelopBuildingDevelopBoost = (x) => {};
		public System.Action<Models.DevelopBuildingModel> OnDevelopBuildingDevelopComplete = (x) => {};


		public BuildingDevelopmentItemViewModel selectDevelopment {
			get;
			set;
		}


		private void OnSelectItemDelivery(Models.DevelopBuildingModel model, Models.PriceModel price) {
			OnDevelopBuildingDelivery(model , price);
			SetDirty();
		}

		private void OnDevelop(Models.DevelopBuildingModel model) {
			OnDevelopBuildingDevelop(model);
			SetDirty();
		}

		private void OnDevelopBoost(Models.DevelopBuildingModel model) {
			// The shared session flag is reset before the boost handler runs, so that handler
			// always sees it as false.
			Models.Session.current.isDevelopBuildongsBoostFromList = false;
			OnDevelopBuildingDevelopBoost(model);
			SetDirty();
		}
		private void OnDevelopComplete(Models.DevelopBuildingModel model) {
			OnDevelopBuildingDevelopComplete(model);
			SetDirty();
		}

		private void OnBack() {
			SetDirty();
		}
	}
}
