/*
 * Loads another user's data for viewing. Setup stores the user, the visitor list and the official
 * flag. EnterImpl plays the plane sound, fades out with a loading context, and requests the user
 * with OnLogin as the callback. Forward hands the visitor list to StartingState as a ShowUser
 * login. On error the visitors are discarded, the fade is reversed, friend social mode is dropped,
 * and FriendSelectState is entered.
 */
using Message;
using President.Models;
using President.Models.Apis;
using President.Models.Defs;
using President.Networking;
using System.Collections;
using UnityEngine;

namespace President.App.MainStates
{
	public class ShowLoginState : LoginState
	{
		private IUserRelationshipModel m_model;

		private TemporaryVisitorList m_visitors;

		private bool m_isOfficial;

		public void Setup(IUserRelationshipModel model, TemporaryVisitorList visitors, bool isOfficial)
		{
			m_model = model;
			m_visitors = visitors;
			m_isOfficial = isOfficial;
		}

		protected override void EnterImpl()
		{
			StartCoroutine(Process());
		}

		private IEnumerator Process()
		{
			SoundManager.Instance.PlaySE("121_e_move_airplain");
			SingletonBehaviour<Fade>.Instance.OutOnPlane(true, GenerateLoadingContext());
			if (m_isOfficial) {
				// Official users are requested by id alone; other users also need their area id.
				HttpManager.I.ShowOfficialUser(OnLogin, m_model.id);
			} else {
				HttpManager.I.ShowUser(OnLogin, m_model.id, m_model.areaId);
			}
			yield break;
		}

		override protected void Forward()
		{
			manager.State<Main>().Enter<StartingState>(s => {
				s.Setup(StartingState.LoginType.ShowUser, m_visitors,true);
			});
		}

		override protected void OnCompleteError(bool flag,Error error)
		{
			m_visitors.Discard();
			SingletonBehaviour<Fade>.Instance.In();
			Session.current.DisconnectFriendSocialMode();
			Enter<FriendSelectState>();
		}

	}
}
