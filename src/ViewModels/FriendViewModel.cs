/*
 * Base for friend-list screens that handles follow, gift, visit, block and unblock actions through
 * requests, leaving list updates to subclasses through UpdateFollow and RemoveUser. Each action
 * sends a request and applies its result in the callback. OnGift and OnProductSelect are a
 * two-step pair linked by the stored target user id.
 */
using UnityEngine;

using President.Grid;
using President.Models;
using President.Models.Defs;
using President.Models.Apis;
using President.App;
using President.App.MainStates;
using President.Views;

namespace President.ViewModels
{
	public abstract class FriendViewModel : BasicViewModel
	{
        /// アプリバージョン情報が異なるときに処理する
        public event System.Action OnIncompatibleVersion;

        /// <summary>
        /// True from a follow request until its response arrives, then false again.
        /// </summary>
        public bool isLoading { get; protected set; }

		public void OnSetFollow( UserViewModel user, bool follow)
		{
            isLoading = true;

			UserRelationshipModel.SetFollow( user.model.id, follow, OnFollowComplete);
		}
        void OnFollowComplete(FriendUserModel model)
        {
            isLoading = false;
            UpdateFollow(model);
        }
        protected abstract void UpdateFollow(FriendUserModel model);

        /// <summary>
        /// Target of the pending gift, set by OnGift and read when a product is picked; a later
        /// OnGift replaces it.
        /// </summary>
        int m_selectUserId = 0;
        public void OnGift(UserViewModel user)
        {
            ItemListViewModel vm = new ItemListViewModel(GridFacade.Instance.currentUser);
            PanelProductSelect panel = PanelManager.Instance.Show<PanelProductSelect>("ProductSelectPanel", vm);
            panel.OnSelect = OnProductSelect;

            m_selectUserId = user.model.id;
        }
        void OnProductSelect(ItemModel model)
        {
            // On success, one of the item is taken from the local inventory and the send-gift
            // mission condition is checked with a count of 1.
            Singleton<HttpManager>.I.PresentItem(m_selectUserId, model.Item.id, (user) =>
            {
                // Maybe changed after processed
                GridFacade.Instance.currentUser.items.Sub(model.Item, 1);

                Session.current.user.missions.CheckCondition<SendGiftCondition>(model, 1);                
            });
        }

        public void OnVisit( UserViewModel user)
		{
            IHasCompatibleVersion targetUser = user;
            // A null user skips the version check. An incompatible one only raises
            // OnIncompatibleVersion and does not enter the visit state.
            if (targetUser != null && VersionContext.IsApplicationCompatibleWith(targetUser.compatibleVersion) == false)
            {
                //アプリバージョン情報が異なるとき !!
                OnIncompatibleVersion.SafeInvoke();
                return;
            }

			Main.Instance.State().Enter<VisitFriendConnectionState>( (s) => s.SetUserModel( user.model, false));
		}

        public void OnRequestBlock(UserViewModel model)
        {
            // The block request is sent only after the confirm dialog's OK; on error an alert is
            // shown and the user stays in the list.
            PanelManager.Instance.Show<PanelGeneralConfirm>("GeneralConfirmPanel", p =>
            {
                p.message =　string.Format( GameString.GetString( Message.Common_msg.CONFIRM_BLOCK ), model.name);
                p.OnOk += () =>
                {
                    Block api = new Block(model.userId);
                    api.Request((Error e, FriendUserModel friendModel) =>
                    {
                        if (e.hasError)
                        {
                            GameUI.Instance.ShowAlertDialog(e.message, () =>
                            {
                            });
                            return;
                        }

                        // ブロックした時の処理
                        RemoveUser(model);
                    });
                };
            });
        }
        protected abstract void RemoveUser(UserViewModel model);

        /// <summary>
        /// Guards OnRequestCancelBlock so repeated calls while a request is pending are dropped; it
        /// is cleared on both error and success.
        /// </summary>
        bool cancelRequest = false;
        public void OnRequestCancelBlock(UserViewModel model)
        {
            if (cancelRequest)
            {
                return;
            }
            cancelRequest = true;

            CancelBlock api = new CancelBlock(model.userId);
            api.Request((Error e, FriendUserModel friendModel) =>
            {
                if (e.hasError)
                {
                    GameUI.Instance.ShowAlertDialog(e.message, () =>
                    {
                    });
                    cancelRequest = false;
                    return;
                }

                string message = string.Format(GameString.GetString( Message.Common_msg.CONFIRM_CANCELBLOCK ), model.name);
                // Success shows a confirmation message, then removes the user from the list.
                GameUI.Instance.ShowAlertDialog(message, () =>
                {
                });

                RemoveUser(model);
                cancelRequest = false;
            });
        }
    }
}
