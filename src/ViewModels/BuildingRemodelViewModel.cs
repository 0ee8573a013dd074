/*
 * Screen-level view model for a building's remodel list. remodelList wraps each released,
 * uncompleted remodel in an item view model whose delivery, develop, boost, complete and select
 * callbacks point at the private relays here. Each relay invokes the matching public action and
 * marks the view dirty. selectRemodel holds the chosen item, and the back request clears it.
 */
namespace President.ViewModels
{
    using System;
	using System.Linq;
	using System.Collections.Generic;

	using UnityEngine;

	using President.Models;
    using President.Models.Defs;

	using Message;

	public class BuildingRemodelViewModel : ViewModel
	{
		protected UserModel m_user;
		protected BuildingModel m_model;

		/// <summary>
		/// The public actions start as empty lambdas, so a relay can invoke them before the screen
		/// owner adds its handlers.
		/// </summary>
		public System.Action<BuildingRemodelModel,PriceModel> OnRemodelDelivery = (x, y) => {};
		public System.Action<BuildingRemodelModel> OnRemodelDevelop = (x) => {};
		public System.Action<BuildingRemodelModel> OnRemodelDevelopBoost = (x) => {};
        public System.Action<BuildingRemodelModel> OnRemodelDevelopComplete = (x) => {};


		public BuildingRemodelViewModel(BuildingModel b, UserModel u)
		{
			m_user = u;
			m_model = b;

			OnRequestBack += OnBack;
		}

		public event Command OnRequestClose = () => {};
		public event Command OnRequestBack = () => {};

        public bool isSelected
		{
			get{ return selectRemodel != null; }
		}

		public List<BuildingRemodelItemViewModel> remodelList
		{
			get
			{
                // Every read builds new item view models, so per-item state such as price
                // selection and developCount starts over each time.
                return m_model.remodels.Where(x => x.isRelease && !x.isCompleted).Select(x => new BuildingRemodelItemViewModel(x, m_user, m_model, OnSelectItemDelivery, OnDevelop, OnSelect, OnDevelopBoost, OnDevelopComplete)).ToList();
			}
		}

		public BuildingRemodelItemViewModel selectRemodel
		{
			get;
			protected set;
		}

		public void SetClearRemodel(BuildingRemodelModel remodel)
		{
            // The lookup is by remodel definition id in a freshly built list, so a remodel that is
            // unreleased or already completed yields null.
            selectRemodel = remodelList.FirstOrDefault(x => x.def.id == remodel.remodel.id);
		}

		private void OnSelectItemDelivery(BuildingRemodelModel model, PriceModel price)
		{
			OnRemodelDelivery(model, price);
			SetDirty();
		}

		private void OnDevelop(BuildingRemodelModel remodel)
		{
            OnRemodelDevelop(remodel);
			SetDirty();
		}

		private void OnDevelopBoost(BuildingRemodelModel remodel)
        {
            OnRemodelDevelopBoost(remodel);
            SetDirty();
        }

		private void OnDevelopComplete(BuildingRemodelModel remodel)
		{
            OnRemodelDevelopComplete(remodel);
			SetDirty();
		}

		private void OnSelect(BuildingRemodelItemViewModel selected)
		{
			selectRemodel = selected;
			SetDirty();
		}

		/// <summary>
		/// Bound to OnRequestBack in the constructor; clearing the selection makes isSelected
		/// false.
		/// </summary>
		private void OnBack()
		{
			selectRemodel = null;
			SetDirty();
		}
	}
}
