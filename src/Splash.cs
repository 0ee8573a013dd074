/*
 * Fades the splash sprites from opaque to transparent over half a second, hides them, runs the
 * callback and destroys its own game object. In can take a callback, or be yielded on as a
 * coroutine that sets IsCompleteIn when the fade ends.
 */
using UnityEngine;
using System.Collections;

namespace President {
  public class Splash : SingletonBehaviour<Splash> {
    private const float Duration = 0.5f;
    [SerializeField]
    tk2dBaseSprite[] m_sprites;
    bool isCompleteIn_;

    public bool IsCompleteIn {
      get {
        return isCompleteIn_;
      }
    }

    public void In(System.Action callback) {
      ValueFromTo(1, 0, callback);
    }

    public YieldInstruction In() {
      // The flag is cleared before the fade starts, so anyone polling IsCompleteIn sees false
      // until this fade completes.
      isCompleteIn_ = false;
      return StartCoroutine(_In());
    }

    IEnumerator _In() {
      var completed = false;

      In(() => {
        completed = true;
      });

      // Checks once per frame until the fade callback has fired.
      while (!completed)
        yield return 0;

      isCompleteIn_ = true;
    }

    void ValueFromTo(float from, float to, System.Action callback) {
      StartCoroutine(_ValueFromTo(from, to, callback));
    }

    IEnumerator _ValueFromTo(float from, float to, System.Action callback) {
      foreach (var sprite in m_sprites) {
        sprite.gameObject.SetActive(true);
      }

      var startAt = Time.time;
      SetAlpha(from);
      for (; Time.time - startAt < Duration; ) {
        // Alpha follows elapsed time, not frame count. For example, 0.25 s into a fade from 1 to 0
        // gives 0.5.
        SetAlpha(Mathf.Lerp(from, to, (Time.time - startAt) / Duration));
        yield return 0;
      }

      // The loop can stop short of the target, so the final value is set exactly here.
      SetAlpha(to);

      // The int cast truncates, so any target below 1 counts as zero and hides the sprites.
      if ((int)to == 0) {
        foreach (var sprite in m_sprites) {
          sprite.gameObject.SetActive(false);
        }
      }

      callback();
      Destroy(this.gameObject);
    }

    void SetAlpha(float alpha) {
      foreach (var sprite in m_sprites) {
        var color = sprite.color;
        sprite.color = new Color(color.r, color.g, color.b, alpha);
      }
    }
  }
}
