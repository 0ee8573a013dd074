/*
 * Plays the sound effect named seName when the object starts: at once if delay is about zero, and
 * otherwise after delay seconds through a coroutine.
 */
using UnityEngine;
using System.Collections;

public class PlaySE : MonoBehaviour {

  [SerializeField]
  private float delay = 0;

  [SerializeField]
  private string seName = string.Empty;

  void Start() {

    if(Mathf.Approximately(delay, 0)) {
      Singleton<SoundManager>.Instance.PlaySE(seName);
      return;
    }

    StartCoroutine("Play");
  }

  IEnumerator Play() {
    yield return new WaitForSeconds(delay);
    Singleton<SoundManager>.Instance.PlaySE(seName);
  }

  void OnDestroy() {
    // Stops the pending delayed play by the same name it was started with in Start.
    StopCoroutine("Play");
  }
}
