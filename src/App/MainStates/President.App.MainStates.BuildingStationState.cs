/*
 * Shows the station panel for one building and lets the player set its train. Setup must supply
 * the building before the state is entered. A close request from the view model returns to
 * InGameState. A change-train request plays a sound and gives the user the train the view model is
 * showing.
 */
namespace President.App.MainStates
{
	using President.Models;
	using President.ViewModels;

	public class BuildingStationState : PlayingState
	{
		private BuildingModel m_building;

		private BuildingStationViewModel m_viewModel;

		public BuildingStationState()
		{
		}

		private void Close()
		{
			base.Enter<InGameState>();
		}

		protected override void EnterImpl()
		{
			this.m_viewModel = new BuildingStationViewModel(this.m_building, Session.current.user);
			this.m_viewModel.OnRequestClose += new Command(this.Close);
			this.m_viewModel.OnChangeTrain += new Command(this.SetTrain);
			this.m_basePanel = this.panels.Show<BasicPanel>("BuildingStationPanel", this.m_viewModel);
		}

		public override void OnBack()
		{
			if (!base.ViewPanelsHide())
			{
				this.Close();
			}
		}

		private void SetTrain()
		{
			Singleton<SoundManager>.I.PlaySE("261_e_train_set", -1f, 0f, false);
			// Uses the view model's showing train, which Select may have changed from the one the
			// station holds.
			Session.current.user.SetTrain(this.m_building, this.m_viewModel.showing);
		}

		public void Setup(BuildingModel build)
		{
			this.m_building = build;
		}
	}
}
