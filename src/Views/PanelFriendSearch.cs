/*
 * Friend search panel. Close requests closing, while both back and the friend button request going
 * back.
 */
using UnityEngine;

namespace President.Views
{
    public class PanelFriendSearch : BasicPanel
    {
        private void OnClose()
        {
            RequestClose();
        }

        private void OnBack()
        {
            RequestBack();
        }

        private void OnFriend()
        {
            RequestBack();
        }
    }
}
