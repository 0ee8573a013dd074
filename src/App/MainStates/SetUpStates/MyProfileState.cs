using President.Grid;
using President.ViewModels;

namespace President.App.MainStates.SetUpStates
{
	/// <summary>
	/// The player's profile: name, comment and the player's visitor. The name and comment editors
	/// come back here; closing returns to the settings.
	/// </summary>
	public class MyProfileState : Base
	{
		MyProfileViewModel m_viewModel;
		PanelMyProfile m_panel;

		public MyProfileState()
		{
		}

		protected override void EnterImpl()
		{
			m_viewModel = new MyProfileViewModel(currentUser);
			m_viewModel.OnRequestBack += Close;
			m_viewModel.OnRequestClose += Close;
			m_viewModel.OnChangeName += OnChangeName;
			m_viewModel.OnChangeComment += OnChangeComment;

			m_panel = panels.Show<PanelMyProfile>("MyProfilePanel", m_viewModel);
			m_basePanel = m_panel;

			// The panel shows the visitor once its model has loaded.
			var panel = m_panel;
			var visitor = Visitor.Create(currentUser.passport, (v, holder, loaded) =>
			{
				if (panel != null)
				{
					panel.VisitorLoadComplete();
				}
			});
			m_panel.SetVisitor(visitor);
		}

		public override void OnBack()
		{
			if (!ViewPanelsHide())
			{
				Close();
			}
		}

		void OnChangeName()
		{
			Enter<InputNameState>();
		}

		void OnChangeComment()
		{
			Enter<InputUserCommentState>();
		}

		void Close()
		{
			Enter<SetUpState>();
		}
	}
}
