/*
 * Moves the player to another area. Setup records the target, and EnterImpl releases multiplayer
 * and sends an AreaMove request. On success the state discards pending actions, fades out and
 * restarts login through HttpManager. The overridden login callbacks then set the region on
 * success, retry with the previous Api on error, and forward into StartingState in single mode.
 */
using System;
using System.Collections;

using UnityEngine;

using President.Models;
using President.Models.Apis;
using President.Networking;

using Message;

namespace President.App.MainStates {

	public class ChangeAreaState : LoginState {

		Api previousApi;

		int m_nextAreaId;
		string m_nextHash;
		bool m_hasPlane;

		public ChangeAreaState () {

		}

		void requestChangeArea(int areaId, bool showLoading = false)
		{
			var api = new AreaMove (areaId, m_nextHash);
			if(showLoading)
			{
				WithNetwork (api.RequestWithRetry (OnAreaChanged), null, false);
			}
			else
			{
				api.RequestWithRetry (OnAreaChanged);
			}
		}

		void OnAreaChanged(Error error, SuccessModel successModel){
			if (!error.hasError) {
				// Actions still held by the ActionSender are dropped once the server accepts the
				// move.
				InjectableSingletonBehaviour<ActionSender, IActionSender>.Instance.DiscardAll ();
				
				StartCoroutine (Process ());
			} else {
				// On failure only an alert is shown, and the state is not changed.
				gameUI.ShowAlertDialog (error.message, () => {
				});
			}
		}

		public void Setup(int nextAreaId, BuildingModel build = null, bool hasPlane = true){
			m_nextAreaId = nextAreaId;
			// No building means a null hash, which Process treats as a plain area move eligible
			// for the plane transition.
			m_nextHash = build == null ? null : build.hash;
			m_hasPlane = hasPlane;
		}

		protected override void EnterImpl ()
		{
			SingletonBehaviour<MultiPlayManager>.Instance.Release ();

			requestChangeArea (m_nextAreaId);
		}

		IEnumerator Process(){
			if (m_nextHash == null && m_hasPlane) {
				Singleton<SoundManager>.Instance.PlaySE ("121_e_move_airplain");
				Fade.Instance.OutOnPlane (false, GenerateLoadingContext ());
			} else {
				Fade.Instance.Out ();
			}

			// The returned Api is kept so that OnCompleteError can restart login with it.
			previousApi = HttpManager.I.HttpManagerStart (OnLogin, previousApi);
			yield break;
		}

		protected override void OnLogin (Error error, LoginModel model)
		{
			if(!error.hasError){
				var playerPrefs = SingletonBehaviour<Main>.Instance.playerPrefsModel;
				SingletonBehaviour<ApiRequester>.Instance.cityRegion = playerPrefs.region;

				Debug.Log ("testUserId:" + model.user.id);
			}

			base.OnLogin (error, model);
		}

		protected override void OnCompleteError(bool flag, Error error)
		{
			HttpManager.I.HttpManagerStart (OnLogin, previousApi);
		}

		protected override void Forward()
		{
			Enter<StartingState>(s => {
				s.Setup (StartingState.LoginType.Single, false, true);
			});
		}

	}
		
}
