/*
 * Calls Main.SoftSleep once when, during the playing state, the number of touches stays the same
 * for longer than ConstantsDef's softSleepThreshold.
 */
using UnityEngine;
using President.Models.Defs;
using President.App;
using President.App.MainStates;

namespace President {
  public class SoftSleepDetector : SingletonBehaviour<SoftSleepDetector> {
    float m_sleepTime = 0;
    int m_lastCount = 0;

    bool m_sleep = false;

    void Purge() {
      m_sleepTime = 0;
    }

    void Update() {
      if (!(Main.Instance.GetCurrentState() is PlayingState)) {
        return;
      }

      if (m_sleep) {
        return;
      }

      var cdef = President.Models.Defs.ConstantsDef.Instance;
      if (cdef == null) {
        return;
      }

      var count = InputManager.touches.Length;

      // Any change in the touch count, not only a new touch, resets the idle timer.
      if (count != m_lastCount) {
        m_lastCount = count;
        Purge();
      }
      else {
        m_sleepTime += Time.deltaTime;

        // For example, with a 60-second threshold and an unchanged touch count, the call happens
        // on the first frame after more than 60 seconds have built up.
        if (m_sleepTime > cdef.softSleepThreshold.TotalSeconds) {
          Main.Instance.SoftSleep();
          // m_sleep is never cleared, so this instance triggers at most once.
          m_sleep = true;
        }
      }
    }
  }
}
