using President;
using UnityEngine;

/// <summary>
/// Added by tk2dSprite.SetSprite(SpriteRepresentation): keeps the asset of the representation the
/// sprite shows. Only the latest request is applied; a load that completes after a newer
/// request, or after the sprite is gone, is released unused.
/// </summary>
public class SpriteRepresentationOwner : MonoBehaviour
{
	private SpriteRepresentation m_requested;
	private AssetHolder m_holder;

	public void Show(tk2dSprite sprite, SpriteRepresentation representation, bool requestImmediate)
	{
		m_requested = representation;
		representation.Load(holder =>
		{
			if (this == null || !ReferenceEquals(m_requested, representation))
			{
				Release(holder);
				return;
			}
			var previous = m_holder;
			m_holder = holder;
			representation.Apply(holder, sprite);
			Release(previous);
		}, requestImmediate);
	}

	void OnDestroy()
	{
		Release(m_holder);
		m_holder = null;
		m_requested = null;
	}

	/// <summary>
	/// Gives back the reference the loader handed to the load callback. The shared NULL holder of
	/// scene-collection sprites is not counted.
	/// </summary>
	private static void Release(AssetHolder holder)
	{
		if (!holder.IsEmpty())
		{
			holder.Release(AssetLoader.defaultLabel);
		}
	}
}
