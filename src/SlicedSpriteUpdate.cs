/*
 * Forces the sliced sprite's dimensions to the serialized m_dimensions, truncated to whole
 * numbers. This is done in Awake and again every LateUpdate, in the editor too, so other changes
 * to the sprite's dimensions are overwritten each frame.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(tk2dSlicedSprite))]
public class SlicedSpriteUpdate : MonoBehaviour
{
    tk2dSlicedSprite m_sprite;

    [SerializeField]
    Vector2 m_dimensions = Vector2.zero;

    public void Awake( )
    {
        this.m_sprite = GetComponent<tk2dSlicedSprite>();
        // The int cast truncates toward zero, so 10.7 by 5.2 becomes 10 by 5.
        int x = (int)this.m_dimensions.x;
        int y = (int)this.m_dimensions.y;
        this.m_sprite.dimensions = new Vector2( x, y );
    }

    public void LateUpdate( )
    {
        int x = (int)this.m_dimensions.x;
        int y = (int)this.m_dimensions.y;
        this.m_sprite.dimensions = new Vector2( x, y );
    }
}
