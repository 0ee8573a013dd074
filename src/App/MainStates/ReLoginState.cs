/*
 * Logs in again from inside the game. Entering discards every pending action, plays a sound, fades
 * out with a loading context and starts login through HttpManager. On success, the saved city
 * region is restored before the base LoginState handling runs, and Forward restarts the app from
 * StartingState.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using President.Models;
using President.Networking;
using President.Views;

namespace President.App.MainStates
{
	public class ReLoginState : LoginState
	{
		private Api previousApi;
		
		public void Setup(Panel panel)
		{
		}
		
		protected override void EnterImpl()
		{
			InjectableSingletonBehaviour<ActionSender, IActionSender>.Instance.DiscardAll();
			StartCoroutine(Process());
		}

		protected override void OnLogin(Error error, LoginModel model)
		{
			if(!error.hasError)
			{
				// success to login
				var playerPrefsModel = Main.Instance.playerPrefsModel;
				
				ApiRequester.Instance.cityRegion = playerPrefsModel.region;
			}

            base.OnLogin(error, model);
		}

		IEnumerator Process()
		{
            Singleton<SoundManager>.Instance.PlaySE("121_e_move_airplain");
            Fade.Instance.OutOnPlane(false, GenerateLoadingContext());

            // The returned Api is kept so that a later error retry can pass it back in.
            previousApi = Singleton<HttpManager>.I.HttpManagerStart(OnLogin, previousApi);

			yield break;
		}

        protected override void OnCompleteError(bool flag, Error error)
        {
            // The retry's return value is not stored, so previousApi keeps whatever the first
            // start returned.
            Singleton<HttpManager>.I.HttpManagerStart(OnLogin, previousApi);
        }

		protected override void Forward()
		{
			// Reload from beginning.
			Enter<StartingState>(s => s.Setup(StartingState.LoginType.Single, false, true));
		}
	}
}
