/*
 * Connects to another user's city for a visit. SetUserModel must be called first; it stores the
 * target user and switches the API request region to theirs. On entry the state locks input and
 * UI, then either skips the session connection for official cities or runs the base connection
 * flow. Forward then moves to ShowLoginState on success, or restores the player's own region and
 * shows an error on failure.
 */
using UnityEngine;
using System.Collections.Generic;

using President.Grid;
using President.Models;
using President.Networking;

namespace President.App.MainStates
{
public class VisitFriendConnectionState : FriendConnectingState
{
	protected IUserRelationshipModel m_user;
	protected int m_userAreaId = 0;
	protected bool m_isOfficial;

	protected override int GetVisitCittyUserId ()
	{
		return m_user.id;
	}
	
	protected override int GetVisitCittyAreaId ()
	{
		return m_user.areaId;
	}

	public void SetUserModel (IUserRelationshipModel model, bool isOfficial = false)
	{
		m_user = model;
		m_isOfficial = isOfficial;
		
		//	地域設定
		ApiRequester.Instance.cityRegion = model.region;
	}
	
	protected override void EnterImpl ()
	{
		// When the current session is not the player's own city, the login user model is refreshed
		// from the session user.
		if (!Session.current.isMyCity)
		{
			Main.Instance.UpdateLoginUserModel(Session.current.user);
		}

		// A social executor together with at least two executors means a friend social session is
		// active; it is disconnected before connecting.
		if (Session.current.executor is SocialActionExecutor && Session.current.numExecutors >= 2)
		{
			Session.current.DisconnectFriendSocialMode ();
		}
		
		GridInput.Instance.Lock ();
		
		lockerControllers.Lock (GameUI.Instance.visibilityLocker);
		lockerControllers.Lock (Fade.Instance.VisibleConnectingLock);
		
		if (m_isOfficial) {
			//公式街の場合はセッション接続はしないほう
			m_visitors = new List<VisitorModel> ();
			Forward (true, null);
		} else {
			//以降は通常の流れ
			base.EnterImpl ();
		}
	}

	protected override void LeaveImpl ()
	{
		base.LeaveImpl ();
		// Input locked in EnterImpl is released after the base leave logic.
		GridInput.Instance.Unlock ();
	}
	
	
	protected override void Forward (bool ready, Error error)
	{
		// The connecting lock is released on both success and failure.
		this.lockerControllers.Unlock (Fade.Instance.VisibleConnectingLock);
		
		if (ready)
		{//	成功
			//ShowLoginStateと同様に、接続したプレイヤー情報を Setup に渡す
			//visitor を List としないこと
			this.manager.State<Main>().Enter<ShowLoginState>(delegate(ShowLoginState s) {
				s.Setup(m_user, new TemporaryVisitorList(m_visitors), m_isOfficial);
			});
		}
		else
		{
			
			PlayerPrefsModel param = Main.Instance.playerPrefsModel;
			// On failure the API region reverts to the player's own region from player prefs,
			// undoing SetUserModel.
			ApiRequester.Instance.cityRegion = param.region;

			GameUI.Instance.ShowAlertDialog (error, delegate() {
				this.manager.State<Main>().Enter<InGameState>();
			});
		}
	}
}
}
