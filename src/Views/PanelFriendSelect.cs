/*
 * Friend selection panel exposing an OnSelect callback for a chosen user; close simply hides it.
 */
using System;
using UnityEngine;
using President.Models;

namespace President.Views
{
    [IgnoreWhenNotReady]
    [UnselectGrid]
    public class PanelFriendSelect : BasicPanel
    {
        public Action<IMinimumUserModel> OnSelect;

        private void OnClose()
        {
            Hide();
        }
    }
}
