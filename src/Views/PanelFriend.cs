/*
 * Friend-list panel. Its close button first calls OnShowClose on the bound FriendListViewModel,
 * when there is one, and then requests closing. Back requests going back.
 */
using UnityEngine;
using System;
using President.ViewModels;
using President.Binders;

namespace President.Views
{
    [UnselectGrid]
    [IgnoreWhenNotReady]
    public class PanelFriend : BasicPanel
    {
        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check.
        /// </summary>
        public event Action OnSearchFriend = () => { };

        private void OnClose()
        {
            var bindingContext = GetComponent<BindingContext>();
            // Both the binding context and the view-model cast may be missing; closing still
            // proceeds in either case.
            if (bindingContext != null)
            {
                var friendViewModel = bindingContext.viewModel as FriendListViewModel;
                if (friendViewModel != null)
                {
                    friendViewModel.OnShowClose();
                }
            }
            RequestClose();
        }

        private void OnBack()
        {
            RequestBack();
        }
    }
}
