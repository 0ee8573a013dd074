/*
 * Maps kinds of sprite to their image sources. Four kinds come from tk2d sprite collections
 * assigned to SpriteCollectionHolder, and the rest come from texture bundles loaded through
 * AssetLoader. SpriteRepresentation names one sprite together with its kind and loading priority.
 * Load fetches an asset holder when the kind needs one, and Apply puts the sprite onto a
 * tk2dSprite. For bundle textures, Apply builds a sprite collection from the texture and shares it
 * through AssetLoader's texHolder, keyed by texture name. It counts users in texCount and destroys
 * the collection when the last holder unloads.
 */
using UnityEngine;

namespace President {
  public class SpriteCollectionHolder : SingletonBehaviour<SpriteCollectionHolder> {
    /// <summary>
    /// UI_IMAGES, LANGUAGE_IMAGES, PVP_LANGUAGE_IMAGES and LOGO_IMAGES are served by the
    /// collections below. The other eight kinds each map to a texture bundle folder in
    /// SpriteRepresentation.location.
    /// </summary>
    public enum Type {
      UI_IMAGES,
      BUILDING_IMAGES,
      SPECIALIST_ICONS,
      ITEM_IMAGES,
      LANGUAGE_IMAGES,
      COMMON_IMAGES,
      SPECIALIST_IMAGES,
      SPECIALIST_BG_IMAGES,
      RATE_IMAGES,
      PVP_LANGUAGE_IMAGES,
      LOGO_IMAGES,
      GACHA_IMAGES
    }

    [SerializeField]
    tk2dSpriteCollectionData m_uiImages = null;
    [SerializeField]
    tk2dSpriteCollectionData m_languageImages = null;
    [SerializeField]
    tk2dSpriteCollectionData m_pvpLanguageImages = null;
    [SerializeField]
    tk2dSpriteCollectionData m_logoImages = null;

    /// <summary>
    /// Returns the assigned collection for the four collection kinds and throws
    /// InvalidOperationException for any bundle kind. The result is null if the field was left
    /// unassigned in the inspector.
    /// </summary>
    public tk2dSpriteCollectionData Resolve(Type type) {
      switch (type) {
        case Type.PVP_LANGUAGE_IMAGES:
          return m_pvpLanguageImages;
        case Type.LOGO_IMAGES:
          return m_logoImages;
      }

      switch (type) {
        case Type.UI_IMAGES:
          return m_uiImages;
        case Type.LANGUAGE_IMAGES:
          return m_languageImages;
        default:
          throw new System.InvalidOperationException();
      }
    }
  }

  /// <summary>
  /// Describes one sprite by name and kind, plus the priority used when its texture is requested
  /// from a bundle.
  /// </summary>
  public class SpriteRepresentation {
    public string sprite;
    public SpriteCollectionHolder.Type type;
    public LoadingPriority priority;

    /// <summary>
    /// The constructor is private, so instances come from CreateWith or the named factories.
    /// </summary>
    private SpriteRepresentation(SpriteCollectionHolder.Type type, string sprite, LoadingPriority priority = LoadingPriority.MIDDLE) {
      this.type = type;
      this.sprite = sprite;
      this.priority = priority;
    }

    static Logger logger = new Logger("president.sprite_representation");

    /// <summary>
    /// Equality compares sprite name and kind but ignores priority, so the same sprite requested at
    /// different priorities compares equal.
    /// </summary>
    public override bool Equals(object obj) {
      if (obj is SpriteRepresentation) {
        var a = obj as SpriteRepresentation;
        return sprite == a.sprite && type == a.type;
      }
      return false;
    }

    /// <summary>
    /// Hashing by name alone agrees with Equals, because equal instances always share a name.
    /// </summary>
    public override int GetHashCode() {
      return sprite.GetHashCode();
    }

    /// <summary>
    /// Returns null for the four collection kinds, and Load never asks for a location for those
    /// kinds.
    /// </summary>
    public AssetLocation location {
      get {
        switch (type) {
          case SpriteCollectionHolder.Type.BUILDING_IMAGES:
            return AssetLocation.TextureBundle("BuildingIcon", sprite, priority);
          case SpriteCollectionHolder.Type.SPECIALIST_ICONS:
            return AssetLocation.TextureBundle("StaffIcon", sprite, priority);
          case SpriteCollectionHolder.Type.ITEM_IMAGES:
            return AssetLocation.TextureBundle("ItemIcon", sprite, priority);
          case SpriteCollectionHolder.Type.COMMON_IMAGES:
            return AssetLocation.TextureBundle("CommonImage", sprite, priority);
          case SpriteCollectionHolder.Type.SPECIALIST_IMAGES:
            return AssetLocation.TextureBundle("StaffFull", sprite, priority);
          case SpriteCollectionHolder.Type.SPECIALIST_BG_IMAGES:
            return AssetLocation.TextureBundle("StaffBG", sprite, priority);
          case SpriteCollectionHolder.Type.RATE_IMAGES:
            return AssetLocation.TextureBundle("RateIcon", sprite, priority);
          case SpriteCollectionHolder.Type.GACHA_IMAGES:
            return AssetLocation.TextureBundle("GachaImage", sprite, priority);
        }
        return null;
      }
    }

    public override string ToString() {
      return string.Format("{0} : {1}", sprite, type);
    }

    /// <summary>
    /// GACHA_IMAGES has no named factory and is only reached through this method. The factories
    /// default to MIDDLE, except Specialist and Rate, which use HIGH, and Item, which uses
    /// VERY_HIGH.
    /// </summary>
    public static SpriteRepresentation CreateWith(SpriteCollectionHolder.Type type, string name, LoadingPriority priority = LoadingPriority.MIDDLE) {
      return new SpriteRepresentation(type, name, priority);
    }

    public static SpriteRepresentation UI(string sprite) {
      return CreateWith(SpriteCollectionHolder.Type.UI_IMAGES, sprite, LoadingPriority.MIDDLE);
    }

    public static SpriteRepresentation Logo(string sprite) {
      return CreateWith(SpriteCollectionHolder.Type.LOGO_IMAGES, sprite, LoadingPriority.MIDDLE);
    }

    public static SpriteRepresentation Language(string sprite) {
      return CreateWith(SpriteCollectionHolder.Type.LANGUAGE_IMAGES, sprite, LoadingPriority.MIDDLE);
    }

    public static SpriteRepresentation PvPLanguage(string sprite) {
      return CreateWith(SpriteCollectionHolder.Type.PVP_LANGUAGE_IMAGES, sprite, LoadingPriority.MIDDLE);
    }

    public static SpriteRepresentation Building(string sprite) {
      return CreateWith(SpriteCollectionHolder.Type.BUILDING_IMAGES, sprite, LoadingPriority.MIDDLE);
    }

    public static SpriteRepresentation Specialist(string sprite) {
      return CreateWith(SpriteCollectionHolder.Type.SPECIALIST_ICONS, sprite, LoadingPriority.HIGH);
    }

    public static SpriteRepresentation Item(string sprite) {
      return CreateWith(SpriteCollectionHolder.Type.ITEM_IMAGES, sprite, LoadingPriority.VERY_HIGH);
    }

    public static SpriteRepresentation Common(string sprite) {
      return CreateWith(SpriteCollectionHolder.Type.COMMON_IMAGES, sprite, LoadingPriority.MIDDLE);
    }

    public static SpriteRepresentation SpecialistFull(string sprite) {
      return CreateWith(SpriteCollectionHolder.Type.SPECIALIST_IMAGES, sprite, LoadingPriority.MIDDLE);
    }

    public static SpriteRepresentation SpecialistBG(string sprite) {
      return CreateWith(SpriteCollectionHolder.Type.SPECIALIST_BG_IMAGES, sprite, LoadingPriority.MIDDLE);
    }

    public static SpriteRepresentation Rate(string sprite) {
      return CreateWith(SpriteCollectionHolder.Type.RATE_IMAGES, sprite, LoadingPriority.HIGH);
    }

    public void Load(System.Action<AssetHolder> onComplete, bool requestImmediate = false) {
      // Collection kinds need no download, so onComplete runs at once with AssetHolder.NULL. Other
      // kinds go through AssetLoader at this location's priority, with requestImmediate passed
      // along.
      if (type == SpriteCollectionHolder.Type.UI_IMAGES ||
          type == SpriteCollectionHolder.Type.PVP_LANGUAGE_IMAGES ||
          type == SpriteCollectionHolder.Type.LANGUAGE_IMAGES ||
          type == SpriteCollectionHolder.Type.LOGO_IMAGES) {
        onComplete(AssetHolder.NULL);
      }
      else {
        AssetLoader.Instance.LoadAsset(location, requestImmediate, onComplete);
      }
    }

    public void Apply(tk2dSprite sprite) {
      // Only collection kinds take effect here; for a bundle kind, the NULL holder makes Apply do
      // nothing.
      Apply(AssetHolder.NULL, sprite);
    }

    public void Apply(AssetHolder holder, tk2dSprite sprite, bool monochrome = false) {
      // Collection kinds ignore the holder and monochrome. For bundle kinds, monochrome picks the
      // shader only when this call builds the collection; a collection already cached under the
      // same texture name keeps the shader it was built with.
      if (type == SpriteCollectionHolder.Type.UI_IMAGES ||
          type == SpriteCollectionHolder.Type.PVP_LANGUAGE_IMAGES ||
          type == SpriteCollectionHolder.Type.LANGUAGE_IMAGES ||
          type == SpriteCollectionHolder.Type.LOGO_IMAGES) {
        // The sprite name selects a frame inside the inspector-assigned collection, and Build
        // follows SetSprite so the new frame is applied.
        sprite.SetSprite(SpriteCollectionHolder.Instance.Resolve(type), this.sprite);
        sprite.Build();
      }
      else if (holder != null && holder != AssetHolder.NULL) {
        var tex = holder.asset as Texture2D;
        // A holder whose asset is not a Texture2D leaves the sprite unchanged.
        if (null == tex) {
          return;
        }
        tk2dSpriteCollectionData col = null;
        int count = 0;

        // With no AssetLoader, the collection belongs to this sprite alone and is neither cached
        // nor counted.
        if (null == tex || null == AssetLoader.Instance) {
          col = tk2dRuntime.SpriteCollectionGenerator.CreateFromTexture(tex, 
                                                                        tk2dSpriteCollectionSize.Default(),
                                                                        new Rect(0, 0, tex.width, tex.height),
                                                                        new Vector2(tex.width / 2, tex.height)
                                                                        );
          col.material.shader = Shader.Find(monochrome ? "President/GUISpriteMonochrome" : "President/GUISprite");
        }
        else {
          // Sprites and holders that share a texture name reuse one collection. A missing entry,
          // or one whose object has been destroyed, is rebuilt and stored.
          if (!AssetLoader.Instance.texHolder.TryGetValue(tex.name, out col) || col == null) {
            col = tk2dRuntime.SpriteCollectionGenerator.CreateFromTexture(tex, 
                                                                          tk2dSpriteCollectionSize.Default(),
                                                                          new Rect(0, 0, tex.width, tex.height),
                                                                          new Vector2(tex.width / 2, tex.height)
                                                                          );
            col.material.shader = Shader.Find(monochrome ? "President/GUISpriteMonochrome" : "President/GUISprite");
            AssetLoader.Instance.texHolder[tex.name] = col;
          }
          // Each Apply adds one user. For example, two sprites showing the same icon leave
          // texCount at 2.
          if (AssetLoader.Instance.texCount.TryGetValue(tex.name, out count)) {
            count += 1;
            AssetLoader.Instance.texCount[tex.name] = count;
          }
          else {
            AssetLoader.Instance.texCount[tex.name] = 1;
          }
        }
        // The collection built from the texture holds a single sprite, looked up by the name
        // "Unnamed".
        sprite.SetSprite(col, "Unnamed");
        sprite.Build();
        // Each Apply registers its own release on the holder, so each unload removes one user.
        // With a count of 2, the first unload leaves 1; the second reaches 0, destroys the
        // collection and drops both dictionary entries.
        holder.OnUnload += () => {
          // Does nothing if the collection object has already been destroyed.
          if (col) {
            if (null == tex || null == AssetLoader.Instance) {
              GameObject.Destroy(col.gameObject);
            }
            else {
              count = 0;
              // A name missing from texCount leaves count at 0, which also leads to destruction
              // below.
              if (AssetLoader.Instance.texCount.TryGetValue(tex.name, out count)) {
                count--;
                AssetLoader.Instance.texCount[tex.name] = count;
              }
              if (count <= 0) {
                GameObject.Destroy(col.gameObject);
                AssetLoader.Instance.texHolder.Remove(tex.name);
                AssetLoader.Instance.texCount.Remove(tex.name);
              }
            }
          }
        };
      }
    }
  }
}
