/*
 * Packs a building's material texture into horizontal slabs in the atlases of the parent
 * SlabPacker, spreading the work over several frames. The constructor acquires the base and
 * material holders under the tag "packing" and records the first callback. Each Tick call advances
 * the work by one step until isFinished, then sprite holds the result, and Finish releases both
 * holders. Process waits a few frames and reserves one slab per divided mesh of the base asset,
 * expanding the packer when no atlas has room. It asks SlabCapture to copy each region and
 * publishes the result only after every capture callback has fired.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using President.Assets;

namespace President.SpritePacker {

  public class PackingContext {
    AssetHolder m_spriteHolder;
    AssetHolder m_baseHolder;

    public AssetLocation location;

    public PackingContext(SlabPacker parent, AssetLocation location, AssetHolder baseHolder, AssetHolder spriteHolder, System.Action<SlabbedSpriteHolder> callback) {
      this.parent = parent;
      this.location = location;
      m_baseHolder = baseHolder;
      m_spriteHolder = spriteHolder;
      this.Add(callback);

      // These acquisitions keep both assets loaded while packing runs; Finish issues the matching
      // releases under the same tag.
      m_baseHolder.Acquire("packing");
      m_spriteHolder.Acquire("packing");

      // The as casts give null if the holders contain a different asset type.
      m_baseAsset = m_baseHolder.asset as BuildingBaseAsset;
      m_materialAsset = m_spriteHolder.asset as BuildingMaterialAsset;
    }

    static Logger logger = new Logger("president.sprite_packer.packing_context");

    public SlabPacker parent {
      get;
      private set;
    }

    public SlabbedSpriteHolder sprite {
      get;
      private set;
    }

    public void Finish() {
      // Both fields are nulled after release, so a repeat call does nothing.
      if (m_spriteHolder != null) {
        m_spriteHolder.RequestRelease("packing");
      }
      m_spriteHolder = null;

      if (m_baseHolder != null) {
        m_baseHolder.RequestRelease("packing");
      }
      m_baseHolder = null;
    }

    public List<System.Action<SlabbedSpriteHolder>> callbacks = new List<System.Action<SlabbedSpriteHolder>>();
    /// <summary>
    /// PackingContext collects these callbacks but never invokes them itself.
    /// </summary>
    public void Add(System.Action<SlabbedSpriteHolder> callback) {
      callbacks.Add(callback);
    }

    BuildingMaterialAsset m_materialAsset;
    BuildingBaseAsset m_baseAsset;

    System.Collections.IEnumerator m_enumerator = null;
    public bool isFinished {
      get;
      private set;
    }
    public void Tick() {
      // The first call only creates the enumerator, so the work starts on the second call.
      // isFinished turns true on the call where Process has no more steps, including after an
      // early exit.
      if (m_enumerator == null && !isFinished) {
        m_enumerator = Process();
      }
      else if (!isFinished) {
        if (!m_enumerator.MoveNext()) {
          isFinished = true;
        }
      }
    }

    System.Collections.IEnumerator Process() {
      if(m_spriteHolder == null || m_spriteHolder.asset == null) {
        logger.Error("null");
        yield break;
      }

      var sprite = m_materialAsset.texture;

      {
        // Resumes only once the frame count has moved three past the start. For example, starting
        // on frame 100 it continues on frame 103.
        var lastFrame = UnityEngine.Time.frameCount;
        while(lastFrame + 2 >= UnityEngine.Time.frameCount) {
          yield return 0;
        }
      }

      if(sprite == null) {
        logger.Error("null");
        yield break;
      }

      var ret = new SlabbedSpriteHolder(location);
      var slabs = new List<Slab>();

      float from = 0f;
      var rect = new Rect(0, 0, sprite.width, sprite.height);

      int waitings = 0;

      for (int i = 0; i < m_baseAsset.devidedMeshes.Length; ++i) {
        var mesh = m_baseAsset.devidedMeshes[i];      
        var uvRectInSprite = mesh.uvRectInSprite;
        // The mesh's UV rect is scaled to texture pixels, and the ceiling of its height sets the
        // slab height. For example, a UV height of 0.3 on a 512-pixel texture gives 153.6, so 154.
        var pixelRectInSprite = rect.Denormalize(uvRectInSprite);

        var height = (int)Mathf.Ceil(pixelRectInSprite.height);
        Slab slab = null;
        // Atlases are tried in order and evaluated lazily, so the first slab created is taken and
        // later atlases are not asked. If none fits, the packer expands and every atlas is tried
        // again, until Expand returns false.
        do {
          slab = parent.atlases
            .Select(x => x.CreateSlab(height))
            .Where(x => x != null)
            .FirstOrDefault();
        } while(slab == null && parent.Expand());

        if (slab == null) {
          logger.Error("no slab");
          yield break;
        }

        slabs.Add(slab);

        var width = Mathf.Min(sprite.width - i * SlabPacker.SlabWidth, SlabPacker.SlabWidth);

        slab.rectInSprite = uvRectInSprite;

        // waitings counts captures still outstanding. Each callback lowers it, and the loop after
        // the meshes waits until it reaches zero.
        waitings++;
        SlabCapture.Instance.RequestCapture(sprite, slab, () => {
          waitings--;
        });

        ret.Add(slab);

        from += width;
        // Yields once per mesh, so slab requests are spread over frames.
        yield return 0;
      }

      // The result is published only after all captures have reported back, followed by another
      // three-frame wait.
      while(waitings > 0) {
        yield return 0;
      }
      {
        var lastFrame = UnityEngine.Time.frameCount;
        while(lastFrame + 2 >= UnityEngine.Time.frameCount) {
          yield return 0;
        }
      }

      // sprite stays null when Process exits early because the holder, its asset, or the texture
      // is missing, or no slab could be found.
      this.sprite = ret;
    }
  }
}
