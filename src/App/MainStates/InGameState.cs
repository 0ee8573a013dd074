using System.Collections;
using System.Linq;
using UnityEngine;

using President.Grid;
using President.Models;
using President.Models.Defs;
using President.Models.WebPage;
using President.Tutorial;
using President.Views;
using President.App.MainStates.SetUpStates;

namespace President.App.MainStates
{
	/// <summary>
	/// Normal play in a city. It routes the HUD commands of the game view model and the building
	/// menus of GameUI to their states, and shows the queued user events (level up, tutorial
	/// start, skill effects, ...) one at a time whenever nothing else is on screen. Every state
	/// it opens comes back here when it closes.
	/// </summary>
	public class InGameState : PopupProcessableState
	{
		protected override void EnterImpl()
		{
			var vm = gameViewModel;
			vm.OnShop += OnShop;
			vm.OnMission += OnMission;
			vm.OnItem += OnItem;
			vm.OnStorage += OnStorage;
			vm.OnLevelUp += OnLevelUp;
			vm.OnUpgrade += OnUpgrade;
			vm.OnPresent += OnPresent;
			vm.OnSetUp += OnSetUp;
			vm.OnSetUpNews += OnSetUpNews;
			vm.OnSetUpHelp += OnSetUpHelp;
			vm.OnSetUpHelpForTeamPvP += OnSetUpHelpForTeamPvP;
			vm.OnShowProgressForTeamPvP += OnShowProgressForTeamPvP;
			vm.OnBattle += OnBattle;
			vm.OnRanking += OnRanking;
			vm.OnPeopleRanking += OnPeopleRanking;
			vm.OnEdit += OnEdit;
			vm.OnAreaSelect += OnAreaSelect;
			vm.OnFriend += OnFriend;
			vm.OnFollow += OnFollow;
			vm.OnUnfollow += OnUnfollow;
			vm.OnHome += OnHome;
			vm.OnView += OnView;
			vm.OnCamera += OnCamera;
			vm.OnAchievement += OnAchievement;
			vm.OnEventInfomation += OnEventInfomation;
			vm.OnOpenPictureBook += OnOpenPictureBook;

			gameUI.OnShipping += OnShipping;
			gameUI.OnRemodel += OnRemodel;
			gameUI.OnStation += OnStation;
			gameUI.OnInfoWindow += OnInfoWindow;
			gameUI.OnExchange += OnExchange;
			MobController.Instance.OnEvent += OnMobEvent;

			StartCoroutine(ProcessEvents());
		}

		protected override void LeaveImpl()
		{
			var vm = gameViewModel;
			if (vm != null)
			{
				vm.OnShop -= OnShop;
				vm.OnMission -= OnMission;
				vm.OnItem -= OnItem;
				vm.OnStorage -= OnStorage;
				vm.OnLevelUp -= OnLevelUp;
				vm.OnUpgrade -= OnUpgrade;
				vm.OnPresent -= OnPresent;
				vm.OnSetUp -= OnSetUp;
				vm.OnSetUpNews -= OnSetUpNews;
				vm.OnSetUpHelp -= OnSetUpHelp;
				vm.OnSetUpHelpForTeamPvP -= OnSetUpHelpForTeamPvP;
				vm.OnShowProgressForTeamPvP -= OnShowProgressForTeamPvP;
				vm.OnBattle -= OnBattle;
				vm.OnRanking -= OnRanking;
				vm.OnPeopleRanking -= OnPeopleRanking;
				vm.OnEdit -= OnEdit;
				vm.OnAreaSelect -= OnAreaSelect;
				vm.OnFriend -= OnFriend;
				vm.OnFollow -= OnFollow;
				vm.OnUnfollow -= OnUnfollow;
				vm.OnHome -= OnHome;
				vm.OnView -= OnView;
				vm.OnCamera -= OnCamera;
				vm.OnAchievement -= OnAchievement;
				vm.OnEventInfomation -= OnEventInfomation;
				vm.OnOpenPictureBook -= OnOpenPictureBook;
			}

			gameUI.OnShipping -= OnShipping;
			gameUI.OnRemodel -= OnRemodel;
			gameUI.OnStation -= OnStation;
			gameUI.OnInfoWindow -= OnInfoWindow;
			gameUI.OnExchange -= OnExchange;
			if (MobController.Instance != null) MobController.Instance.OnEvent -= OnMobEvent;
		}

		#region Events

		/// <summary>
		/// Shows one queued event per turn, and only while nothing else holds the screen: no
		/// panel showing, no tutorial running, and the queue not locked (a locked queue counts
		/// zero). The state the event opens comes back here, which starts this again. A battle
		/// whose session has finished (its calculators finish it at the end time, or when one
		/// team is left) goes on to its results.
		/// </summary>
		IEnumerator ProcessEvents()
		{
			// Nothing is shown from inside the entering itself.
			yield return null;

			var queue = manager.eventQueue;
			while (isActiveState)
			{
				var session = Session.current;
				if (session.isMulti && session.isFinished)
				{
					if (session.isPseudo) Enter<PseudoResultState>();
					else if (session.isTeamMulti || session.isNpcMulti) Enter<TeamFinishEffectState>();
					else Enter<ResultState>();
					yield break;
				}
				if (queue.count > 0
				    && !SingletonBehaviour<PanelManager>.Instance.IsShowing
				    && !SingletonBehaviour<TutorialController>.Instance.processing)
				{
					var holder = queue.Dequeue();
					var evt = holder != null ? holder.GetEvent<UserModel.Event>() : null;
					if (evt != null && HandleEvent(evt))
					{
						yield break;
					}
				}
				yield return null;
			}
		}

		/// <summary>
		/// Opens the state that shows the event and answers true, or answers false for an event
		/// that has nothing to show here or only a panel over the city (the next event waits for
		/// it to close).
		/// </summary>
		bool HandleEvent(UserModel.Event evt)
		{
			switch (evt.type)
			{
				case UserModel.EventType.LEVEL_UP:
				{
					var level = evt.param as LevelDef;
					if (level == null) return false;
					Enter<LevelUpState>(s => s.Setup(level));
					return true;
				}
				case UserModel.EventType.START_TUTORIAL:
				{
					var scene = evt.param as SceneDef;
					if (scene == null) return false;
					Enter<StartTutorialState>(s => s.Setup(scene));
					return true;
				}
				case UserModel.EventType.SKILL_INVOKE:
				{
					var context = evt.param as SkillInvokeContext;
					if (context == null) return false;
					Enter<StaffInvokeEffectState>(s => s.Set(context));
					return true;
				}
				case UserModel.EventType.STARCOIN_RANKING_REWAD:
				{
					var ranking = evt.param as StarCoinRankingRewardResponseModel;
					if (ranking == null) return false;
					Enter<StarCoinRankingRewardState>(s => s.Initalize(ranking));
					return true;
				}
				case UserModel.EventType.SHOW_REMODEL_COMPLETE:
				{
					var remodel = evt.param as CTuple<BuildingModel, BuildingRemodelModel>;
					if (remodel == null) return false;
					Enter<BuildingRemodelState>(s => s.Setup(remodel.first, remodel.second));
					return true;
				}
				case UserModel.EventType.SHOW_CRAFT_LABO:
				{
					var labo = evt.param as BuildingModel;
					if (labo == null) return false;
					Enter<BuildingDevelopmentState>(s => s.Setup(labo));
					return true;
				}
				case UserModel.EventType.SHOW_PVP_LIST:
					Enter<MatchingState>();
					return true;
				case UserModel.EventType.TROUBLE_REWARD:
				{
					var happening = evt.param as HappeningModel;
					if (happening != null) gameUI.ShowHappeningComplete(happening, null, null);
					return false;
				}
				case UserModel.EventType.HUNT_COMPLETE:
				{
					var hunt = evt.param as HuntingModel;
					if (hunt != null) gameUI.ShowHuntComplete(hunt.completeReward, null, null, null);
					return false;
				}
			}
			return false;
		}

		#endregion

		#region HUD commands

		void OnShop()
		{
			Enter<ShopState>();
		}

		void OnMission()
		{
			Enter<MissionState>();
		}

		void OnItem()
		{
			Enter<ProductDepotState>();
		}

		void OnStorage()
		{
			Enter<StorageState>();
		}

		/// <summary>
		/// The building menu's level-up and rank-up buttons: the states take the selected building.
		/// </summary>
		void OnLevelUp()
		{
			Enter<BuildingLevelUpState>();
		}

		void OnUpgrade()
		{
			Enter<BuildingUpgradeState>();
		}

		void OnPresent()
		{
			Enter<PresentState>();
		}

		void OnSetUp()
		{
			Enter<SetUpState>();
		}

		void OnSetUpNews()
		{
			ShowWebView(new News());
		}

		void OnSetUpHelp()
		{
			ShowWebView(new Help());
		}

		/// <summary>
		/// The battle's own help page, as its login names it (the plain help when it names none).
		/// </summary>
		void OnSetUpHelpForTeamPvP()
		{
			ShowWebView(new HelpForTeamPvP(Session.current.teamPvPHelpPath));
		}

		void OnShowProgressForTeamPvP()
		{
			Enter<ShowProgressTeamMultiState>();
		}

		void OnBattle()
		{
			Enter<MatchingState>();
		}

		void OnRanking()
		{
			Enter<StarCoinRankingState>();
		}

		void OnPeopleRanking()
		{
			Enter<PeopleRankingState>();
		}

		void OnEdit()
		{
			Enter<EditSelectState>();
		}

		void OnAreaSelect()
		{
			Enter<AreaSelectState>();
		}

		void OnFriend()
		{
			Enter<FriendSelectState>();
		}

		void OnFollow()
		{
			Enter<FollowingState>(s => s.SetUp(true));
		}

		void OnUnfollow()
		{
			Enter<FollowingState>(s => s.SetUp(false));
		}

		/// <summary>
		/// From a battle the player is asked first; from a visited city the way home is direct.
		/// </summary>
		void OnHome()
		{
			if (Session.current.isMulti)
			{
				Enter<ConfirmReturnToSingleState>();
			}
			else
			{
				GoToSingle();
			}
		}

		/// <summary>
		/// Shows or hides the buildings behind the city, as the edit screen's view button does.
		/// </summary>
		void OnView()
		{
			BackBuildingViewManager.Instance.isActive ^= true;

			gameViewModel.SetDirty();
			gameViewModel.CloseMinorUI();
		}

		void OnCamera()
		{
			var share = Session.current.shareScreenShotModel;
			if (share == null) return;
			Enter<ShareScreenShotState>(s => s.Set(share.reward, null, share));
		}

		/// <summary>
		/// The panel shows over the city; the back key closes it.
		/// </summary>
		void OnOpenPictureBook()
		{
			gameUI.ShowPictureBook();
		}

		void OnAchievement()
		{
			Native.Instance.showAchievementsList();
		}

		/// <summary>
		/// Opens the page of the first current shop event that has an information image, as the
		/// event web view tutorial step does.
		/// </summary>
		void OnEventInfomation()
		{
			var url = Session.current.events.GetCurrentEvents()
				.OfType<ShopEventModel>()
				.Where(e => e.infomationImage != null)
				.Select(e => e.infomationUrl)
				.FirstOrDefault();
			if (string.IsNullOrEmpty(url)) return;
			ShowWebView(new WebPage(url));
		}

		#endregion

		#region Building menus

		void OnShipping(BuildingModel building)
		{
			Enter<ShippingState>(s => s.Setup(building));
		}

		void OnRemodel(BuildingModel building)
		{
			Enter<BuildingRemodelState>(s => s.Setup(building));
		}

		void OnStation(BuildingModel building)
		{
			Enter<BuildingStationState>(s => s.Setup(building));
		}

		void OnInfoWindow(UserModel user, Building building)
		{
			Enter<InfoWindowState>(s => s.Setup(user, building));
		}

		void OnExchange()
		{
			Enter<ExchangeState>();
		}

		#endregion

		#region Mobs

		/// <summary>
		/// A mob's opened balloon holds the city until the mob leaves: a hunt helper's until it is
		/// answered, a mission mob's until its balloon closes and takes the mob away. The controller
		/// outlives the scene, so a state destroyed without leaving still hears it, and ignores it.
		/// </summary>
		void OnMobEvent(MobController.MobEvent e)
		{
			if (e.type != MobController.MobEvent.Type.OPEN_BALLOON || !this || !isActiveState) return;
			if (e.mob.message != null && e.mob.message.isHelp)
			{
				Enter<HuntHelpMobMessageState>(s => s.Setup(e.mob, null));
			}
			else if (e.mob.mission != null)
			{
				Enter<MobMessageState>(s => s.Setup(e.mob, e.mob.mission.missionMessage.mission));
			}
		}

		#endregion

		/// <summary>
		/// Every page opened from the city comes back here when its view closes.
		/// </summary>
		void ShowWebView(IWebPage page)
		{
			Enter<WebViewState>(s => s.Initialize(page, () => { Enter<InGameState>(); }));
		}
	}
}
