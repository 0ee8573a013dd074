// Stand-in for 2D Toolkit's tk2dSpriteFromTexture, written from the callers: shows a whole texture
// as the sprite of this object, through a collection made from it at run time.
using UnityEngine;

public class tk2dSpriteFromTexture : MonoBehaviour
{
	public void Create(tk2dSpriteCollectionSize spriteCollectionSize, Texture texture, tk2dBaseSprite.Anchor anchor)
	{
		var region = new Rect(0, 0, texture.width, texture.height);
		var pixelAnchor = new Vector2(texture.width * 0.5f, texture.height * 0.5f);
		var data = tk2dRuntime.SpriteCollectionGenerator.CreateFromTexture(texture, spriteCollectionSize, region, pixelAnchor);
		var sprite = GetComponent<tk2dBaseSprite>();
		if (sprite == null)
		{
			sprite = gameObject.AddComponent<tk2dSprite>();
		}
		sprite.SetSprite(data, 0);
	}
}
