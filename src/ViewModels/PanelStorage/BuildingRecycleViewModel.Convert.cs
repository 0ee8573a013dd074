using President.Models;

namespace President.ViewModels.PanelStorage {
	/// <summary>
	/// The same building in the convert panel ("BuildingExpansionConvertPanel"): convertCount is
	/// how many of it the user still has stored. A convert press raises OnConvert, and
	/// isNowConvert holds further presses until the state clears it after the server's answer.
	/// </summary>
	public partial class BuildingRecycleViewModel {
		private UserModel m_user;

		public event System.Action<RecycleModel> OnConvert = (RecycleModel m) => { };
		public event Command OnClose = () => { };

		public bool isNowConvert { get; set; }

		public BuildingRecycleViewModel(RecycleModel recycle, UserModel user)
			: this(null, recycle) {
			m_user = user;
		}

		public int convertCount { get { return m_user.storageBuildings.Count(m_param); } }

		protected void OnClickConvertButton() {
			if (isNowConvert) {
				return;
			}
			isNowConvert = true;
			SetDirty();
			OnConvert(m_recycle);
		}

		protected void OnClickClose() {
			OnClose();
		}
	}
}
