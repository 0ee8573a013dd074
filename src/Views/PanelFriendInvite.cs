/*
 * Friend invite panel whose close and back handlers forward to RequestClose and RequestBack.
 */
using UnityEngine;

namespace President.Views
{
    [IgnoreWhenNotReady]
    [UnselectGrid]
    public class PanelFriendInvite : BasicPanel
    {
        private void OnClose()
        {
            RequestClose();
        }

        private void OnBack()
        {
            RequestBack();
        }
    }
}
