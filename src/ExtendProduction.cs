/*
 * Drives a badge that shows work in progress and then its completion. At Start the working plate
 * shows and the bulldozer icon flips back and forth. OnComplete stores two callbacks and starts a
 * chain: the working plate squashes to zero width, then iTween's completion message swaps in the
 * complete plate, which widens back. A coroutine then plays a sound, calls the first callback,
 * pops in the check icon with a shake, shows particles, shrinks the whole object and calls the
 * final callback. The callbacks live in fields because iTween reaches the next step by method name
 * and passes no parameters here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ExtendProduction : MonoBehaviour
{

  public tk2dSprite bulldozerIcon;
  public tk2dSprite workingBg;

  public tk2dSprite checkIcon;
  public tk2dSprite completeBg;
  public ParticleSystem completeParticle;

  Action onComplete;
  Action onCompleteFinal;

  // Use this for initialization
  void Start()
  {
    workingBg.gameObject.SetActive(true);
    completeBg.gameObject.SetActive(false);

    // Scaling x to -1 mirrors the icon, and pingPong swings it back every 0.75 seconds.
    iTween.ScaleTo(bulldozerIcon.gameObject, iTween.Hash("scale", new Vector3(-1, 1, 1), 
                                                         "time", 0.75f, 
                                                         "easetype", iTween.EaseType.easeInOutQuart, 
                                                         "looptype", iTween.LoopType.pingPong));
  }

  // Update is called once per frame
  void Update()
  { 
  }

  public void OnComplete(Action onComplete, Action onCompleteFinal)
  {
    this.onComplete = onComplete;
    this.onCompleteFinal = onCompleteFinal;

    // Resets the complete plate to zero width and hides the check icon, so both can grow in later.
    completeBg.transform.localScale = new Vector3(0, 1, 1);
    checkIcon.transform.localScale = Vector3.zero;

    // oncompletetarget points at this object so the message reaches the private handler below.
    iTween.ScaleTo(workingBg.gameObject, iTween.Hash("scale", new Vector3(0, 1, 1), "time", 0.2f, "easetype", iTween.EaseType.easeInQuad, "oncomplete", "OnCompletePlateRotateHalf", "oncompletetarget", base.gameObject));
  }

  private void OnCompletePlateRotateHalf()
  {
    workingBg.gameObject.SetActive(false);
    completeBg.gameObject.SetActive(true);

    iTween.ScaleTo(completeBg.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "OnCompletePlateRotate", "oncompletetarget", base.gameObject));
  }

  private void OnCompletePlateRotate()
  {
    StartCoroutine(CheckAndErase());
  }

  private IEnumerator CheckAndErase()
  {
    // Successful
    Singleton<SoundManager>.Instance.PlaySE("117_e_expansion_end");

    if (onComplete != null)
    { 
      onComplete();
    }

    iTween.ScaleTo(checkIcon.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f));
    iTween.ShakeRotation(completeBg.gameObject, iTween.Hash("z", 3f, "time", 0.3f));
    // This 0.05 second squash to 95% width and the one after it make a quick bounce.
    iTween.ScaleTo(completeBg.gameObject, iTween.Hash("scale", new Vector3(0.95f, 1f, 1f), "time", 0.05f, "easetype", iTween.EaseType.easeInOutQuad));

    yield return new WaitForSeconds(0.05f);

    iTween.ScaleTo(completeBg.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.05f, "easetype", iTween.EaseType.easeInOutQuad));

    yield return new WaitForSeconds(0.2f);

    completeParticle.gameObject.SetActive(true);

    yield return new WaitForSeconds(0.25f);

    iTween.ScaleTo(base.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.4f, "easetype", iTween.EaseType.easeInBack));

    // Waits 0.8 seconds, longer than the 0.4 second shrink, before the final callback.
    yield return new WaitForSeconds(0.8f);

    OnCompleteFinal();
  }

  private void OnCompleteFinal()
  {
    if (onCompleteFinal == null)
    { 
      return;
    }

    onCompleteFinal();
  }
}
