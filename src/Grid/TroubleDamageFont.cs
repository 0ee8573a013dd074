/*
 * Wraps a TextMeshHelper on the same object to set damage text and fade it out.
 */
using UnityEngine;

namespace President.Grid
{
    public class TroubleDamageFont : MonoBehaviour
    {
        TextMeshHelper textMeshHelper;

        void Awake()
        {
            this.textMeshHelper = this.GetComponent<TextMeshHelper>();
        }

        public void SetText( string text )
        {
            this.textMeshHelper.SetText( text );
        }

        void OnUpdateErase( float rate )
        {
            // Rate runs from 0 to 1 during the fade tween in TroubleEffect; e.g. 0.25 gives text
            // alpha 0.75 and a grey outline of (0.25, 0.25, 0.25, 0.75).
            this.textMeshHelper.outlineColor = new Color( rate, rate, rate, 1 - rate );
            this.textMeshHelper.SetColor( new Color( 1, 1, 1, 1 - rate ) );
        }
    }
}
