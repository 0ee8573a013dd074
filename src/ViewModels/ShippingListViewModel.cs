/*
 * Presents a building's shipping list and relays ship, cancel and boost actions from each row to
 * this view model's events. The building's shipping collection is the data source. Its OnUpdate is
 * subscribed in the constructor and removed in Dispose, and every update rebuilds all row view
 * models. Shiped marks a finished row with its rewards and adds a truck mob to the building.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.Models;
using President.Models.Skills;
using President.Models.Defs;

namespace President.ViewModels
{
	public class ShippingListViewModel : BasicViewModel
	{
		public event Action<ShippingModel> OnShip = (ShippingModel s) => { };
		public event Action<ShippingModel> OnCancel = (ShippingModel s) => { };
		public event Action<ShippingModel> OnBoost = (ShippingModel s) => { };

		public ShippingListViewModel(UserModel user, BuildingModel building)
		{
			m_user = user;
			m_building = building;
			m_building.shippings.OnUpdate += ResetShipping;

			// 配送スキル
			m_skill = m_building.availablePassiveSkills.FirstOrDefault(x => x.descDef.identifier == PassiveSkillType.SHIPPING) as ShippingPassiveSkill;
			// A new list is requested when the collection is empty, has no requested parameter, or
			// was requested for a different building parameter id. Otherwise rows are built from
			// the existing data.
			if(!building.shippings.Any() ||
				building.shippings.requestedParam == null ||
				building.buildingParam.id != building.shippings.requestedParam.id){
				RequestShipping();
			}else{
				ResetShipping();
			}
		}

		public override void Dispose(){
			m_building.shippings.OnUpdate -= ResetShipping;
		}

		public void RequestShipping()
		{
			m_building.shippings.RequestShippingList(() =>
			{
				ResetShipping();
			});
		}

		public void ResetShipping()
		{
			// Rows are recreated from scratch, so completed and canceled flags on earlier rows are
			// discarded.
			m_shippings = m_building.shippings.Select(x => new ShippingViewModel(m_user, x, this)).ToList();

			foreach(var s in m_shippings)
			{
				s.OnShip += () => { OnShip(s.model); };
				s.OnClose += () =>
				{
					// Closing a completed row does not count as a cancel.
					if(s.completed){ return; }
					s.canceled = true;
					OnCancel(s.model);
				};
				s.OnBoost += () => { OnBoost(s.model); };
			}

			SetDirty();
		}
		
		public IEnumerable<ViewModel> shippings
		{
			get
			{
				return m_shippings == null ? Enumerable.Empty<ViewModel>() : m_shippings.Cast<ViewModel>();
			}
		}

		public void Shiped(ShippingModel s)
		{
			// The shipping must be in the current rows, because First throws when no match exists.
			var vm = m_shippings.First(x => x.model == s);
			vm.m_rewardEffect = vm.model.rewards.ToList();
			vm.completed = true;
			vm.SetDirty();

			var truckMobDef = MobDef.GetTruck();
			// The shipping skill's truck mob replaces the default truck when it is set.
			if(m_skill.shippingParam.truckMob != null)
			{
				truckMobDef = m_skill.shippingParam.truckMob;
			}

			MobController.Instance.AddMob(new List<MobDef>() { truckMobDef }, m_building);
		}

        private UserModel m_user;
        private BuildingModel m_building;
		private ShippingPassiveSkill m_skill;

		private List<ShippingViewModel> m_shippings;
	}
}
