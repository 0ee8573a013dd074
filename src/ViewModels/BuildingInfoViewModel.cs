using System;
using System.Linq;
using President.Grid;
using President.Models;
using President.Models.Defs;

namespace President.ViewModels
{
	/// <summary>
	/// View model of the info balloon of one building. The balloon's buttons call the commands
	/// below; each raises the matching event, which the building's info controller handles.
	/// </summary>
	public class BuildingInfoViewModel : ViewModel
	{
		private readonly Building m_building;
		private readonly UserModel m_user;

		public event Action OnAsset = () => { };
		public event Action OnProduce = () => { };
		public event Action OnRelease = () => { };
		public event Action OnReleaseUseItem = () => { };
		public event Action OnReleaseUseCoin = () => { };
		public event Action OnFriendRelease = () => { };
		public event Action OnShipping = () => { };
		public event Action OnStation = () => { };
		public event Action OnExchange = () => { };
		public event Action OnCasino = () => { };
		public event Action OnRemodel = () => { };
		public event Action OnExpansionConvert = () => { };
		public event Action OnBuildingDevelopment = () => { };

		/// <param name="building">The building shown.</param>
		/// <param name="user">The building's owner.</param>
		public BuildingInfoViewModel(Building building, UserModel user)
		{
			m_building = building;
			m_user = user;
		}

		public BuildingModel model { get { return m_building.buildingModel; } }

		public UserModel user { get { return m_user; } }

		public string name { get { return model.def.name; } }

		public int level { get { return model.level; } }

		/// <summary>
		/// The def's note; empty when it has none.
		/// </summary>
		public string buildingNote
		{
			get { return model.def.note ?? string.Empty; }
		}

		/// <summary>
		/// For each passive skill of the def, in order, whether the building has it available now.
		/// </summary>
		public bool[] skillHold
		{
			get
			{
				var skills = model.def.passiveSkills;
				if (skills == null)
				{
					return new bool[0];
				}
				var available = model.availablePassiveSkills.ToList();
				return skills.Select(s => available.Contains(s)).ToArray();
			}
		}

		/// <summary>
		/// The model of the balloon's fishing sections (Fishing, FishingLarge, FishingProgress),
		/// which BuildingInfo shows on a fishing building only; null on others.
		/// </summary>
		public FishingBuildingInfoViewModel fishing
		{
			get { return model.isFishing ? new FishingBuildingInfoViewModel(m_user, model) : null; }
		}

		// Commands of the balloon's buttons.

		public void Asset() { OnAsset(); }

		public void Produce() { OnProduce(); }

		public void Release() { OnRelease(); }

		public void ReleaseUseItem() { OnReleaseUseItem(); }

		public void ReleaseUseCoin() { OnReleaseUseCoin(); }

		public void FriendRelease() { OnFriendRelease(); }

		// Those of the balloon's sections, each named after its section's tag.

		public void Shipping() { OnShipping(); }

		public void Station() { OnStation(); }

		public void Exchange() { OnExchange(); }

		public void Casino() { OnCasino(); }

		public void Remodel() { OnRemodel(); }

		public void ExpansionConvert() { OnExpansionConvert(); }

		public void BuildingDevelopment() { OnBuildingDevelopment(); }
	}
}
