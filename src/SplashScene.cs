/*
 * Fits the splash to the screen. SplashSprite scales a tk2d sprite so it fits wholly inside its
 * parent camera's view. SplashScene enlarges the orthographic size on screens narrower than the
 * splash aspect, then loads the main scene.
 */
using UnityEngine;
using System.Collections;

namespace President {
  [ExecuteInEditMode]
  public class SplashSprite : MonoBehaviour {
    protected void Start() {
      var cam = GetComponentInParent<Camera>();
      // Depth 99 only places the corner points in front of the camera; the width and height come
      // from the view's corners.
      var start = cam.ViewportToWorldPoint(new Vector3(0, 0, 99));
      var end = cam.ViewportToWorldPoint(new Vector3(1, 1, 99));
      var sizeInWorld = new Vector3(end.x - start.x, end.y - start.y, 1);

      var sprite = GetComponent<tk2dSprite>();
      var def = sprite.GetCurrentSpriteDef();
      var size = def.boundsData[1];

      // Taking the smaller ratio keeps the whole sprite visible. For example, a 20x10 view and a
      // 10x10 sprite give min(2, 1) = 1.
      var scale = Mathf.Min(sizeInWorld.x / size.x, sizeInWorld.y / size.y);
      transform.localScale = Vector3.one * scale;
    }
  }

  public class SplashScene : MonoBehaviour {
    private static readonly float splashRatio = 1334f / 750f;
    private static readonly float baseSize = 10f;

    private float screenRatio {
      get { return camera.aspect; }
    }

    void Awake() {
      Resize();
    }

    IEnumerator Start() {
      // Resizes again on the next frame, then loads the main scene.
      Resize();
      yield return 0;
      Resize();

      Application.LoadLevel("main");
    }

    void Resize() {
      if (splashRatio > screenRatio) {
        // For example, at camera aspect 0.5 the size becomes 10 * 1.7787 / 0.5 * 0.5, about 17.79.
        // Wider screens keep the size set in the scene.
        camera.orthographicSize = baseSize * splashRatio / screenRatio * 0.5f;
      }
    }
  }
}
