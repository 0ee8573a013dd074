/*
 * Shows the user comment panel; close, back or hiding the panel all return to MyProfileState.
 */
using President.ViewModels;
using President.Views;

namespace President.App.MainStates.SetUpStates
{
    public class InputUserCommentState : Base
    {
        private InputUserCommentViewModel m_viewModel;
        private PanelSetUserComment m_panel;

        public InputUserCommentState()
        {
        }

        protected override void EnterImpl()
        {
            m_viewModel = new InputUserCommentViewModel();
            m_viewModel.OnRequestClose += OnClose;
            m_viewModel.OnRequestBack += OnClose;
            m_panel = panels.Show<PanelSetUserComment>("InputUserCommentPanel", m_viewModel);
            m_panel.OnHide += OnClose;
        }

        public override void OnBack()
        {
            OnClose();
        }

        void OnClose()
        {
            this.Enter<MyProfileState>();
        }
    }
}
