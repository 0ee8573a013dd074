/*
 * Opens the rename panel configured from the session's free-change count and gold cost; close,
 * back or hiding the panel returns to MyProfileState.
 */
using President.ViewModels;

namespace President.App.MainStates.SetUpStates
{
    public class InputNameState : Base
    {
        private InputNameViewModel m_viewModel;
        private PanelAgreement m_panel;

        public InputNameState()
        {
        }

        protected override void EnterImpl()
        {
            m_viewModel = new InputNameViewModel();
            m_viewModel.OnRequestClose += OnClose;
            m_viewModel.OnRequestBack += OnClose;
            m_panel = panels.Show<PanelAgreement>("InputPlayerName", m_viewModel);
            m_panel.OnHide += OnClose;
            m_panel.freeCount = facade.currentUser.session.changeNameFreeCount;
            // A free count of -1 marks renaming as free; for example, -1 gives isChangeFree true.
            m_panel.isChangeFree = facade.currentUser.session.changeNameFreeCount == -1;
            // Gold is needed only when changeNameGold is above zero; 0 gives isNeedGold false.
            m_panel.isNeedGold = facade.currentUser.session.changeNameGold > 0;
            m_panel.currentGold = facade.currentUser.gold;
            m_panel.needGold = facade.currentUser.session.changeNameGold;
            m_panel.InitializeAsRename();
        }

        public override void OnBack()
        {
            // Back first closes an open gold confirmation; only the next back leaves the state.
            if (null != m_panel.goldConfirmPanel && m_panel.goldConfirmPanel.isAvailable)
            {
                m_panel.goldConfirmPanel.Hide();
            }
            else
            {
                OnClose();
            }
        }

        private void OnClose()
        {
            this.Enter<MyProfileState>();
        }
    }
}
