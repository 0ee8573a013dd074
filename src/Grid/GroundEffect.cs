/*
 * Exposes the colour of a ground effect's sprite, reading and writing it directly.
 */
using UnityEngine;

namespace President.Grid
{
    public class GroundEffect : GridEffect
    {
        public Color color
        {
            get { return m_sprite.color;  }
            set { m_sprite.color = value; }
        }

        [SerializeField]
        tk2dSprite m_sprite;
    }
}
