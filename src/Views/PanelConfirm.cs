/*
 * Confirmation panel that exposes its serialized message TextMesh read-only through the massage
 * property.
 */
using UnityEngine;

namespace President.Views
{
    [UnselectGrid]
    [IgnoreWhenNotReady]
    public class PanelConfirm : BasicPanel
    {
        [SerializeField]
        TextMesh m_massage;

        public TextMesh massage { get { return m_massage; } }
    }
}
