using President;

public static class tk2dSpriteExtensions
{
	/// <summary>
	/// Shows the representation on the sprite: loads it (scene-collection sprites at once, bundle
	/// textures through the AssetLoader) and applies it when it arrives. requestImmediate is
	/// passed on to SpriteRepresentation.Load. The loaded asset stays held while the sprite shows
	/// it, and is released when another representation replaces it or the sprite is destroyed.
	/// </summary>
	public static void SetSprite(this tk2dSprite sprite, SpriteRepresentation representation, bool requestImmediate = false)
	{
		var owner = sprite.GetComponent<SpriteRepresentationOwner>();
		if (owner == null)
		{
			owner = sprite.gameObject.AddComponent<SpriteRepresentationOwner>();
		}
		owner.Show(sprite, representation, requestImmediate);
	}
}
