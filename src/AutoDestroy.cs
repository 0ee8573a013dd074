/*
 * Destroys its game object Seconds after Start and runs the onDestroy callback once when
 * destroyed.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {
  public float Seconds;
  public System.Action onDestroy = null;

  void Start() {
    Destroy(gameObject, Seconds);
  }

  void OnDestroy() {
    if (onDestroy != null)
    {
      onDestroy();
      // Clearing the callback after the call means it cannot fire a second time.
      onDestroy = null;
    }
  }
}
