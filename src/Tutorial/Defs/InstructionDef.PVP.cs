/*
 * Opens two PvP panels during the tutorial: the member list, built from every user in the session,
 * and the mini missions, built from the session's own user. Each instruction builds a small view
 * model and shows its panel in Execute. Its Wait returns the enumerator of a
 * WaitForPanelHideInstruction for the same panel name. The panel name in Execute and in Wait has
 * to match, or the wait watches a different panel from the one that was opened.
 */
using President.Models;
using President.Views;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace President.Tutorial.Defs
{
    #region メンバー
    [Describe("PVP/メンバーを表示")]
    [SubClass(TutorialInstructionType.PVP_SHOW_BATTLE_MEMBERS)]
    public class PvpShowBattleMembers : TutorialInstruction
    {
        public override void Execute(TutorialController controller)
        {
            // The member list shows one entry per user in the session, built once here, so users
            // who join later are not reflected.
            PanelManager.Instance.Show<Panel>("PvPMemberListPanel", new MemberListViewModel(facade.session));
        }

        public override IEnumerator Wait()
        {
            return new WaitForPanelHideInstruction("PvPMemberListPanel").Wait();
        }
    }

    class MemberListViewModel : ViewModels.ViewModel
    {
        public MemberListViewModel(Models.Session session)
        {
            // Maps each session user to a MemberViewModel that copies only the name; ToList fixes
            // the list at construction time.
            members = session.allUsers.Select(x=>new MemberViewModel(x)).ToList();
        }

        public System.Collections.Generic.List<MemberViewModel> members { get; private set; }
    }

    class MemberViewModel : ViewModels.ViewModel
    {
        public MemberViewModel(UserModel user)
        {
            name = user.name;
        }

        public string name { get; private set; }
    }
    #endregion

    #region PVP
    [SubClass(TutorialInstructionType.PVP_SHOW_MINI_MISSIONS)]
    [Describe("PVP/ミニミッションを表示")]
    public class PvpShowMiniMissions : TutorialInstruction
    {
        public override void Execute(TutorialController controller)
        {
            // Only the local user's missions are listed (session.self), not those of other users.
            PanelManager.Instance.Show<Panel>("PvPMiniMissionPanel", new MiniMissionListViewModel(facade.session.self));
        }

        public override IEnumerator Wait()
        {
            return new WaitForPanelHideInstruction("PvPMiniMissionPanel").Wait();
        }
    }

    class MiniMissionListViewModel : ViewModels.ViewModel
    {
        public MiniMissionListViewModel(Models.UserModel user)
        {
            missions = user.miniMissions.Select(x => new MiniMissionViewModel(x)).ToList();
        }

        public System.Collections.Generic.List<MiniMissionViewModel> missions { get; private set; }
    }

    class MiniMissionViewModel : ViewModels.ViewModel
    {
        public MiniMissionViewModel(Models.MiniMissionModel model)
        {
            name = model.data.name;
            // Each reward is wrapped in its own MissionRewardViewModel, so an empty reward list
            // gives an empty rewards collection.
            rewards = model.data.rewards.Select(x => new ViewModels.MissionRewardViewModel(x)).ToList();
        }

        public System.Collections.Generic.List<ViewModels.MissionRewardViewModel> rewards { get; private set; }

        public string name { get; private set; }
    }
    #endregion
}
