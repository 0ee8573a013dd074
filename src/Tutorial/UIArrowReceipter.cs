/*
 * Arrow receipter that accepts only arrow instructions aimed at UI whose target equals its
 * serialized type, and decides from that target's UI state whether its arrow should show.
 */
using UnityEngine;

using Type = President.Tutorial.Defs.TutorialUIType;

namespace President.Tutorial
{
    public class UIArrowReceipter : TutorialArrowReceipter
    {

        [SerializeField]
        private Type m_target;
        
        public override bool Match(Tutorial.Defs.ArrowInstruction inst)
        {
            // Null instructions, and instructions of any other ArrowInstruction type, fail the
            // cast and never match.
            var _inst = inst as Defs.ArrowOnUIInstruction;
            return _inst != null && m_target == _inst.target;
        }
        
        public override bool ShouldShow()
        {
            switch(m_target)
            {
            case Type.FRIEND:
            case Type.FRIEND_SEARCH:
            case Type.FOLLOW:
            case Type.INSPECTION:
            case Type.GIFT:
            case Type.MALL_FACEICON:
                return true;
            case Type.MAP:
            case Type.MISSION:
            case Type.BUILD:
                // Shows only when GameUI is unlocked and this object's UIObject is opened.
                return !(GameUI.Instance.IsLocked() || !GetComponent<UIObject>().isOpened);
            case Type.COMPLETE_NOW:
            case Type.BUYOUT:
            case Type.PRODUCT_PRODUCE:
                // Needs an AnimatedButton here, and shows only while its parent group is in
                // COMPLETE_SHOW.
                return GetComponent<UI.AnimatedButton>().parent.state == UI.AnimatedButtons.State.COMPLETE_SHOW;
            default:
                return true;
            }

        }
    }
}
