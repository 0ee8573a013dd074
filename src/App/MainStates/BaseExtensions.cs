/*
 * Coroutine that plays the countdown sound three times and the start sound once, one second apart,
 * then waits one more second and runs the callback, about four seconds in all.
 */
using System.Collections;
using UnityEngine;

namespace President.App.MainStates
{
    public static class BaseExtensions
    {
        public static IEnumerator UpdateSEAndTimer(this Base self, System.Action callback = null)
        {
            SoundManager.Instance.PlaySE("019_e_pvp_countdown");
            yield return new WaitForSeconds(1.0f);
            SoundManager.Instance.PlaySE("019_e_pvp_countdown");
            yield return new WaitForSeconds(1.0f);
            SoundManager.Instance.PlaySE("019_e_pvp_countdown");
            yield return new WaitForSeconds(1.0f);
            SoundManager.Instance.PlaySE("020_e_pvp_start");
            yield return new WaitForSeconds(1.0f);

            callback.SafeInvoke();
        }
    }
}
