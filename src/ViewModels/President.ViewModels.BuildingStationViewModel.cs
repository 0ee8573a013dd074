/*
 * Backs the station panel: it keeps the station's current train, a showing train that Select
 * changes, and a cached list of choices. OnSetTrain raises OnChangeTrain for the state to apply,
 * then marks the view dirty.
 */
namespace President.ViewModels
{
	using President.Models;
	using President.Models.Defs;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using President.App.MainStates;

	public class BuildingStationViewModel : ViewModel
	{
		protected UserModel m_user;

		protected BuildingModel m_build;

		/// <summary>
		/// Starts as the station's train and changes only through Select.
		/// </summary>
		protected TrainDef m_showing;

		public List<ViewModel> m_items;

		public event Command OnRequestClose = () => { };

		public event Command OnChangeTrain = () => { };

		public BuildingStationViewModel(BuildingModel model, UserModel user)
		{
			this.m_user = user;
			this.m_build = model;
			this.m_showing = model.station.train;
		}

		public void OnSetTrain()
		{
			ActionExtensions.SafeInvoke(this.OnChangeTrain);
			base.SetDirty();
		}

		public void Select(TrainDef def)
		{
			this.m_showing = def;
			base.SetDirty();
		}

		public TrainDef current
		{
			get
			{
				return this.m_build.station.train;
			}
		}

		/// <summary>
		/// Built once and cached. The default train comes first, then the station's current train
		/// if it is neither the default nor an owned train, then one entry per owned train item
		/// with a count above zero. For example, with the default D, current X, and owned A and B,
		/// the list is D, X, A, B. Select does not rebuild it.
		/// </summary>
		public List<ViewModel> items
		{
			get
			{
				if (this.m_items == null)
				{
					List<ViewModel> viewModels = new List<ViewModel>()
					{
						new TrainItemViewModel(this.m_build.GetDefaultTrain(), this)
					};
					List<ViewModel> viewModels1 = viewModels;
					IEnumerable<ItemModel> all = 
						from i in this.m_user.items.GetAll()
						where (!i.item.isTrain ? false : i.count > 0)
						select i;
					List<TrainDef> list = (
						from i in all
						select TrainDef.Get(i.item)).ToList<TrainDef>();
					if (!list.Contains(this.current) && this.current != this.m_build.GetDefaultTrain())
					{
						viewModels1.Add(new TrainItemViewModel(this.current, this));
					}
					viewModels1.AddRange((
						from s in list
						select new TrainItemViewModel(s, this)).OfType<ViewModel>());
					this.m_items = viewModels1;
				}
				return this.m_items;
			}
		}

		public ViewModel selected
		{
			get
			{
				// Returns a new item view model on every read.
				return new TrainItemViewModel(this.m_showing, this);
			}
		}

		public bool selectable
		{
			get
			{
				// True only when the showing train's id differs from the station's current train
				// id, so setting the train again is not offered.
				return this.m_showing.id != this.m_build.station.train.id;
			}
		}

		public TrainDef showing
		{
			get
			{
				return this.m_showing;
			}
		}
	}
}
