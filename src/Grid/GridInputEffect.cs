/*
 * Follows the touch: Start subscribes Emit to the grid input's balloon-move event and hides the
 * staff image and text.
 */
using UnityEngine;

namespace President.Grid
{
    public class GridInputEffect : MonoBehaviour
    {
        [SerializeField]
        ParticleSystem effect;

        [SerializeField]
        tk2dSprite staffImage;

        [SerializeField]
        TextMesh text;

        private void Start()
        {
            GridInput.Instance.OnBallonMoveProcess += Emit;
            staffImage.gameObject.SetActive(false);
            text.gameObject.SetActive(false);
        }

        public void Emit( Building building )
        {
            // Subtracting Vector3.back moves the effect 3000 units along +Z from the last touch
            // point.
            transform.position = GridInput.Instance.lastTouchWorld - Vector3.back * 3000;
            if( building != null )
            {
            }
        }
    }
}
