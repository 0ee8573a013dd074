/*
 * Shows the four corner lines of a cell according to a transmitting result: each corner sprite is
 * hidden for NONE, shown with the disabled material for EXIST, and shown with the enabled material
 * for any other result.
 */
using UnityEngine;
using President.Models;

namespace President.Grid
{    
    public class ResourceLineEffect : GridEffect
    {
        [SerializeField]
        Material m_enabledMaterial;
        [SerializeField]
        Material m_disabledMaterial;

        [SerializeField]
        tk2dSprite m_ul;
        [SerializeField]
        tk2dSprite m_ur;
        [SerializeField]
        tk2dSprite m_bl;
        [SerializeField]
        tk2dSprite m_br;

        public void Set(TransmittingResult ul, TransmittingResult ur, TransmittingResult bl, TransmittingResult br)
        {
            Set(m_ul, ul);
            Set(m_ur, ur);
            Set(m_bl, bl);
            Set(m_br, br);
        }

        void Set(tk2dSprite target, TransmittingResult result)
        {
            if (result == TransmittingResult.NONE)
            {
                target.gameObject.SetActiveWeak(false);
                return;
            }

            // Assigning sharedMaterial swaps in the asset itself, so no per-sprite material copy
            // is made.
            target.gameObject.SetActiveWeak(true);
            if (result == TransmittingResult.EXIST)
            {
                target.renderer.sharedMaterial = m_disabledMaterial;
            }
            else
            {
                target.renderer.sharedMaterial = m_enabledMaterial;
            }
        }
    }
}
