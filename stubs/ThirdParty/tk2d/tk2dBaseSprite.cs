// Stand-in for 2D Toolkit's tk2dBaseSprite, written from the callers. A renderer-like component
// that keeps what it is told (collection, sprite id, colour, scale, flip) and draws nothing.
// Sprite names are looked up in the collection; without a collection only the name is kept.
using System;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor
	{
		MiddleCenter,
	}

	[SerializeField]
	tk2dSpriteCollectionData collection;
	[SerializeField]
	int _spriteId;
	[SerializeField]
	Color _color = Color.white;
	[SerializeField]
	Vector3 _scale = Vector3.one;
	[SerializeField]
	bool _flipX;

	string m_spriteName;

	/// <summary>Raised after the sprite changed to a definition of the collection.</summary>
	public event Action<tk2dBaseSprite> SpriteChanged;

	public tk2dSpriteCollectionData Collection
	{
		get { return collection; }
	}

	public int spriteId
	{
		get { return _spriteId; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	public bool FlipX
	{
		get { return _flipX; }
		set { _flipX = value; }
	}

	public void SetSprite(string spriteName)
	{
		SetSprite(collection, spriteName);
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		if (newCollection == null)
		{
			collection = null;
			m_spriteName = spriteName;
			return;
		}
		int id = newCollection.FindSpriteId(spriteName);
		if (id < 0)
		{
			Debug.LogError("SetSprite - Sprite not found in collection: " + spriteName);
			return;
		}
		SetSprite(newCollection, id);
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collection = newCollection;
		_spriteId = newSpriteId;
		m_spriteName = null;
		var def = GetCurrentSpriteDef();
		if (def != null)
		{
			m_spriteName = def.name;
			if (SpriteChanged != null)
			{
				SpriteChanged(this);
			}
		}
	}

	/// <summary>The definition shown, or null without a collection or with an id out of range.</summary>
	public tk2dSpriteDefinition GetCurrentSpriteDef()
	{
		if (collection == null || _spriteId < 0 || _spriteId >= collection.spriteDefinitions.Length)
		{
			return null;
		}
		return collection.spriteDefinitions[_spriteId];
	}

	/// <summary>Rebuilds the sprite's mesh; there is no mesh to build here.</summary>
	public void Build()
	{
	}
}
