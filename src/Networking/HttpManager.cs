/*
 * Turns each game request into an Api object and sends it through one of three Send overloads,
 * which nest: the success-only form wraps the error-aware form, which wraps the header-aware form,
 * which counts the request and calls api.RequestWithRetry. The login path writes the token, key,
 * region and database number it gets back into the player prefs model. ApiRequester reads those
 * fields again when it builds the headers of every later request, so the first login decides which
 * account and region all other calls go to. GenSendAction is the one method that builds a request
 * without sending it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using President.App;
using President.Models;
using President.Networking;
using Apis = President.Models.Apis;

namespace President
{
	/// <summary>
	/// The requests the game states and models make, one method each. Every request is sent with
	/// retry on network failure (ApiRequestRetryer). A callback taking an Error gets every outcome;
	/// a callback without one runs only on success, and a failure is shown by the current main
	/// state (MainStates.Base.ProcessError: alert, reboot when critical).
	/// </summary>
	public class HttpManager : Singleton<HttpManager>
	{
		/// <summary>
		/// Used only by ProcessError, for failures that no main state is there to show.
		/// </summary>
		private static Logger logger = new Logger("http");

		/// <summary>
		/// Requests sent through this manager and not answered yet.
		/// </summary>
		private int m_working;

		/// <summary>
		/// m_working goes up in the innermost Send before the request starts and down in its
		/// wrapper before the caller's callback runs, so during the last request's own callback
		/// this already reads false.
		/// </summary>
		public bool isWorking
		{
			get { return m_working > 0; }
		}

		#region Login

		/// <summary>
		/// Logs the player in, creating a user for this device first when no token is stored.
		/// previousApi is the request of an attempt that failed: the new one reuses its token, so
		/// the server sees a retry. boot marks the login of an application start. With waitSignal
		/// the answer is held back until the returned Api's wait signal is released (master data
		/// still loading). The returned Api is the one to pass as previousApi next time.
		/// </summary>
		public Api HttpManagerStart(Action<Error, LoginModel> callback, Api previousApi = null, bool boot = false, bool waitSignal = false)
		{
			// The prefs are read at call time, so a token stored by an earlier CreateUser answer
			// switches the next call to the Login path.
			var prefs = Main.Instance.playerPrefsModel;

			// A null or empty token means this device has no account yet; the unique device id is
			// what the new user is created from.
			if (string.IsNullOrEmpty(prefs.token))
			{
				var create = new Apis.CreateUser(NetworkNative.getUniqueDeviceId(), boot).InheritTokenFrom(previousApi);
				// The wait signal is set before sending because ApiRequester checks it only after
				// the transport answer has come in.
				create.SetWaitSignal(waitSignal);
				// The header-aware Send is needed here because the new token comes back in a
				// response header, not in the body.
				Send(create, (Error error, UserCreateResponse response, Dictionary<string, string> headers) =>
				{
					if (!error.hasError)
					{
						string token;
						// HTTP builds the header dictionary with a case-insensitive comparer, so
						// the server may send this header in any letter case; when it is missing,
						// token stays null and is stored as null.
						headers.TryGetValue(ApiRequester.HEADER_TOKEN, out token);
						// Token and key are saved before the region headers and before the
						// callback, so the caller already sees the new account in the prefs.
						StoreAuthInfo(token, response.key);
						StoreUserHeaders(headers);
					}
					// Runs on failure too, with response at its default (null), so the caller must
					// check error first.
					callback(error, response);
				});
				// The caller keeps this object to pass back as previousApi if it has to try again.
				return create;
			}

			var login = new Apis.Login(boot).InheritTokenFrom(previousApi);
			login.SetWaitSignal(waitSignal);
			Send(login, (Error error, SingleLoginModel response, Dictionary<string, string> headers) =>
			{
				if (!error.hasError)
				{
					// An existing login only refreshes region and database number; the token it
					// was sent with stays as it is.
					StoreUserHeaders(headers);
				}
				callback(error, response);
			});
			return login;
		}

		/// <summary>
		/// Keeps the token and key that identify the player's account.
		/// </summary>
		public void StoreAuthInfo(string token, string key)
		{
			var prefs = Main.Instance.playerPrefsModel;
			// ApiRequester.CreateHeaders sends prefs.token with every request when it is not
			// empty, so every request made after this call goes out under this account.
			prefs.token = token;
			prefs.key = key;
			prefs.Save();
		}

		/// <summary>
		/// The region and database number the server placed the player in, when it names them.
		/// </summary>
		private void StoreUserHeaders(Dictionary<string, string> headers)
		{
			var prefs = Main.Instance.playerPrefsModel;
			string value;
			// Missing or empty values keep the stored ones, so an answer without these headers
			// does not wipe the player's region; CreateHeaders sends the region on every request
			// but the database number only when it is set.
			if (headers.TryGetValue(ApiRequester.HEADER_REGION, out value) && !string.IsNullOrEmpty(value))
			{
				prefs.region = value;
			}
			if (headers.TryGetValue(ApiRequester.HEADER_DBNO, out value) && !string.IsNullOrEmpty(value))
			{
				prefs.dbno = value;
			}
			// Saved even when neither header changed.
			prefs.Save();
		}

		public YieldInstruction DefCleared(Action<None> callback)
		{
			return Send(new Apis.DefCleared(), callback);
		}

		public YieldInstruction LoginBonus(Action<Error, LoginBonusModel> callback)
		{
			return Send(new Apis.LoginBonus(), callback);
		}

		#endregion

		#region Actions

		/// <summary>
		/// The request that sends list; the caller sends it.
		/// </summary>
		public Api<None> GenSendAction(ActionListModel list, int multiAreaId)
		{
			// Unlike every other method here, this one bypasses Send: it is not counted in
			// isWorking and its failures are not routed to ProcessError, so whoever sends it must
			// handle both.
			return new Apis.SendAction(list, multiAreaId);
		}

		#endregion

		#region Store, gacha, purchase

		public YieldInstruction GachaList(Action<Error, GachaListModel> callback)
		{
			return Send(new Apis.GachaList(), callback);
		}

		public YieldInstruction GachaDrawPrice(int gachaId, List<int> gachaSetIds, Action<Error, GachaDrawModel> callback)
		{
			return Send(new Apis.GachaDrawPrice(gachaId, gachaSetIds), callback);
		}

		public YieldInstruction GachaDraw(int gachaId, List<int> gachaSetIds, int gold, int needGold, Action<Error, GachaDrawModel> callback)
		{
			return Send(new Apis.GachaDraw(gachaId, gachaSetIds, gold, needGold), callback);
		}

		public YieldInstruction PurchaseList(Action<Error, PurchaseListResult> callback)
		{
			return Send(new Apis.PurchaseList(), callback);
		}

		public YieldInstruction CanPurchase(string productId, string marketType, Action<Error, CanPurchaseResult> callback)
		{
			return Send(new Apis.CanPurchase(productId, marketType), callback);
		}

		public YieldInstruction InPeriodPurchase(Apis.InPeriodPurchase.Type type, Action<Error, InPeriodPurchaseResult> callback)
		{
			return Send(new Apis.InPeriodPurchase(type), callback);
		}

		/// <summary>
		/// List results go through the success-only Send, so the callback never receives a null
		/// list caused by a failed request.
		/// </summary>
		public YieldInstruction GetGoldStoreItems(int menuId, Action<List<GoldStoreModel>> callback)
		{
			return Send(new Apis.GoldStoreItems(menuId), callback);
		}

		public YieldInstruction GetStockStoreItems(int multiAreaId, Action<List<StockStoreModel>> callback)
		{
			return Send(new Apis.StockStoreItems(multiAreaId), callback);
		}

		public YieldInstruction GetEventStoreItems(int menuId, Action<List<EventStoreModel>> callback)
		{
			return Send(new Apis.EventStoreItems(menuId), callback);
		}

		public YieldInstruction AddItemStorageCapacity(int gold, Action<StorageCapacityResponseModel> callback)
		{
			// The object initializer sets gold after the constructor has run, so gold ends up in
			// the request object before Send hands it on.
			return Send(new Apis.StorageCapacity.AddItemStorageCapacity { gold = gold }, callback);
		}

		public YieldInstruction AddBuildingStorageCapacity(int gold, Action<StorageCapacityResponseModel> callback)
		{
			return Send(new Apis.StorageCapacity.AddBuildingStorageCapacity { gold = gold }, callback);
		}

		#endregion

		#region Presents, missions, events

		public YieldInstruction AcceptPresent(int userPresentId, Action<AcceptModel> callback)
		{
			return Send(new Apis.AcceptPresent(userPresentId), callback);
		}

		public YieldInstruction AcceptAllPresent(Action<AcceptModel> callback)
		{
			return Send(new Apis.AcceptAllPresent(), callback);
		}

		public YieldInstruction MissionList(Action<Error, List<MissionModel>> callback)
		{
			return Send(new Apis.MissionList(), callback);
		}

		public YieldInstruction GetEventModel(int eventId, string type, Action<EventModel> callback)
		{
			return Send(new Apis.EventShow(eventId, type), callback);
		}

		public YieldInstruction GetUserEventItems(bool isMulti, Action<EventItemResponseModel> callback)
		{
			return Send(new Apis.UserEventItems(isMulti), callback);
		}

		public YieldInstruction MessageReward(int messageId, bool isMulti, int itemKind, int itemNumOffset, Action<RewardWithEventModel> callback)
		{
			return Send(new Apis.MessageReward(messageId, isMulti, itemKind, itemNumOffset), callback);
		}

		public YieldInstruction GetSingleCoin(Action<SingleCoinRequestModel> callback)
		{
			return Send(new Apis.SingleCoin(), callback);
		}

		public YieldInstruction CreateEventPanel(Action<EventPanel> callback)
		{
			return Send(new Apis.CreateEventPanel(), callback);
		}

		public YieldInstruction ShareScreenShot(string lastSwitchDate, Action<Apis.ShareRewardResponse> callback)
		{
			return Send(new Apis.ShareScreenShot(lastSwitchDate), callback);
		}

		public YieldInstruction ShareLevelUp(int levelId, Action<None> callback)
		{
			return Send(new Apis.ShareLevelUp(levelId), callback);
		}

		#endregion

		#region Friends and visits

		public YieldInstruction FriendUserList(Action<FriendUserModel> callback)
		{
			return Send(new Apis.FriendList(), callback);
		}

		public YieldInstruction FollowUserList(int _offset, int _length, Action<UserMinListModel> callback)
		{
			return Send(new Apis.FollowList(_offset, _length), callback);
		}

		public YieldInstruction FollowerUserList(int _offset, int _length, Action<UserMinListModel> callback)
		{
			return Send(new Apis.FollowerList(_offset, _length), callback);
		}

		public YieldInstruction RecomendUserList(Action<UserMinListModel> callback)
		{
			return Send(new Apis.RecommendUserList(), callback);
		}

		public YieldInstruction SearchUserListFromCode(string code, Action<Error, UserMinListModel> callback)
		{
			// Takes an Error callback, so a failed search comes back to the caller instead of
			// going through the main state's error handling.
			return Send(new Apis.SearchUserList { code = code }, callback);
		}

		public YieldInstruction GetUserInfo(List<int> userIds, Action<UserMinListModel> callback)
		{
			return Send(new Apis.UsersInfo(userIds), callback);
		}

		/// <summary>
		/// One user's data, asked of the region the user lives in.
		/// </summary>
		public YieldInstruction GetUserInfo(int userId, string region, Action<UserInfoModel> callback)
		{
			// The region goes into the request object, so the user is looked up in their own
			// region rather than the player's stored one.
			return Send(new Apis.UserInfo(userId, region), callback);
		}

		public YieldInstruction Follow(int userId, Action<FriendUserModel> callback)
		{
			return Send(new Apis.Follow(userId), callback);
		}

		public YieldInstruction Unfollow(int userId, Action<FriendUserModel> callback)
		{
			return Send(new Apis.Unfollow(userId), callback);
		}

		public YieldInstruction Good(int userId, Action<UpdateModel> callback)
		{
			return Send(new Apis.Good(userId), callback);
		}

		public YieldInstruction PresentItem(int userId, int itemId, Action<None> callback)
		{
			return Send(new Apis.PresentItem(userId, itemId), callback);
		}

		/// <summary>
		/// Logs into another player's city (areaId 0: the city they are in).
		/// </summary>
		public YieldInstruction ShowUser(Action<Error, FriendLoginModel> callback, int userId, int areaId = 0)
		{
			// The object initializer sets both ids before sending; a visitAreaId of 0 is passed on
			// as is.
			return Send(new Apis.ShowFriend { userId = userId, visitAreaId = areaId }, callback);
		}

		public YieldInstruction ShowOfficialUser(Action<Error, OfficialCityLoginModel> callback, int userId)
		{
			return Send(new Apis.ShowOfficialCity { userId = userId }, callback);
		}

		#endregion

		#region Rankings

		public YieldInstruction GetPeopleRanking(Action<PeopleRankingResponseModel> callback)
		{
			return Send(new Apis.PeopleRanking(), callback);
		}

		public YieldInstruction GetStarCoinRanking(Action<StarCoinRankingResponseModel> callback)
		{
			return Send(new Apis.StarCoinRanking(), callback);
		}

		public YieldInstruction GetStarCoinLastRanking(Action<StarCoinRankingResponseModel> callback)
		{
			return Send(new Apis.StarCoinLastRanking(), callback);
		}

		public YieldInstruction GetStarCoinRankingReward(Action<StarCoinRankingRewardResponseModel> callback)
		{
			return Send(new Apis.StarCoinRankingReward(), callback);
		}

		#endregion

		#region Layout

		public YieldInstruction LayoutStart(int count, Action<Apis.Responses.LayoutStartModel> callback)
		{
			return Send(new Apis.LayoutStart(count), callback);
		}

		public YieldInstruction LayoutUpdate(List<LayoutBuildingModel> buildings, long people, long maxCoin, TimeSpan increaseTime, Action<Apis.Responses.LayoutUpdateModel> callback)
		{
			return Send(new Apis.LayoutUpdate(buildings, people, maxCoin, increaseTime), callback);
		}

		#endregion

		#region Labs

		public YieldInstruction GetDevelopLaboList(Action<BuidingLaboResponseModel> callback)
		{
			return Send(new Apis.DevelopLaboList(), callback);
		}

		public YieldInstruction GetDevelopBuildingList(int buildingId, Action<DevelopBuidingResponseModel> callback)
		{
			return Send(new Apis.DevelopBuildingList(buildingId), callback);
		}

		public YieldInstruction GetRecycleList(int buildingId, Action<RecycleResponseModel> callback)
		{
			return Send(new Apis.RecycleList(buildingId), callback);
		}

		public YieldInstruction GetEvolutionList(int buildingId, Action<EvolutionResponseModel> callback)
		{
			return Send(new Apis.EvolutionList(buildingId), callback);
		}

		public YieldInstruction ExecuteLaboRecycle(RecycleModel recycle, BuildingModel labo, Action<RecycleExecuteResponseModel> callback)
		{
			return Send(new Apis.RecycleExecute(recycle, labo), callback);
		}

		public YieldInstruction ExecuteLaboEvolution(EvolutionModel evolution, BuildingModel labo, Action<EvolutionExecuteResponseModel> callback)
		{
			return Send(new Apis.EvolutionExecute(evolution, labo), callback);
		}

		#endregion

		#region Battles

		public YieldInstruction Restaurant(int battleTargetId, int battleItemId, Action<Apis.BattleResponseModel> callback)
		{
			return Send(new Apis.Restaurant { battleTargetId = battleTargetId, battleItemId = battleItemId }, callback);
		}

		public YieldInstruction Battle(int battleTargetId, int battleItemId, Action<Apis.BattleResponseModel> callback)
		{
			return Send(new Apis.Battle { battleTargetId = battleTargetId, battleItemId = battleItemId }, callback);
		}

		public YieldInstruction MultiForceEnd(int reason, Action<None> callback)
		{
			return Send(new Apis.MultiForceEnd(reason), callback);
		}

		public YieldInstruction GetMultiStatus(Action<Apis.MultiPlayStatusModel> callback)
		{
			return Send(new Apis.MultiStatus(), callback);
		}

		#endregion

		#region Sending

		/// <summary>
		/// On failure the caller's callback is not called at all, only ProcessError runs, so code
		/// that needs the callback to carry on will not carry on after a failed request.
		/// </summary>
		private YieldInstruction Send<T>(Api<T> api, Action<T> callback)
		{
			return Send(api, (Error error, T response) =>
			{
				if (error.hasError)
				{
					ProcessError(error);
				}
				else
				{
					// Reached only when error.hasError is false, so the callback receives the
					// response that was read from the answer's data.
					callback.SafeInvoke(response);
				}
			});
		}

		private YieldInstruction Send<T>(Api<T> api, Action<Error, T> callback)
		{
			// Drops the response headers, which only the login calls need.
			return Send(api, (Error error, T response, Dictionary<string, string> headers) => callback(error, response));
		}

		private YieldInstruction Send<T>(Api<T> api, Action<Error, T, Dictionary<string, string>> callback)
		{
			// Counted before RequestWithRetry starts, so isWorking is already true when this
			// method returns.
			++m_working;
			return api.RequestWithRetry((Error error, T response, Dictionary<string, string> headers) =>
			{
				// Decremented before the callback, so the count stays correct even if the callback
				// throws, and a callback that starts a new request counts that one separately.
				--m_working;
				callback(error, response, headers);
			});
		}

		/// <summary>
		/// Shows error through the current main state, or logs it when there is none.
		/// </summary>
		private static void ProcessError(Error error)
		{
			var main = SingletonBehaviour<Main>.Instance;
			// A current state that is not a MainStates.Base makes the cast return null, and the
			// error is then only logged, never shown to the player.
			var state = main != null ? main.GetCurrentState() as App.MainStates.Base : null;
			if (state != null)
			{
				state.ProcessError(error);
			}
			else
			{
				logger.Error("{0}", error);
			}
		}

		#endregion
	}
}
