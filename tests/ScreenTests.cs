using System;
using System.Linq;
using President.Models;
using President.Player;
using President.Views;
using Xunit;

namespace President.Tests.Unit
{
	/// <summary>
	/// Jobs that the buttons of the Player's panels, lists and HUD (a button for each command of
	/// a bound view model, named after it) make reachable, played by taps from the Player's start
	/// as StartTests plays it.
	/// </summary>
	public class ScreenTests : IDisposable
	{
		readonly StartTests m_start = new StartTests();

		public void Dispose()
		{
			m_start.Dispose();
		}

		internal static bool Showing(string panel)
		{
			return PanelManager.Instance != null && PanelManager.Instance.HasPanel(panel);
		}

		[Fact]
		public void AShopCategoryChosenByTapListsItsItems()
		{
			// The shop opens on the houses; the road category lists the road, and the house
			// category the house again (the shop opens on the last category chosen).
			Func<string, bool> lists = name =>
			{
				var shop = Showing("BuildPanel") ? (PanelBuild)PanelManager.Instance.GetPanel("BuildPanel") : null;
				return shop != null && shop.BuildingList.GetObjects().Any(x => x.GetDynamicScrollContext() is IStoreItem && ((IStoreItem)x.GetDynamicScrollContext()).name == name);
			};
			var roads = false;
			Assert.True(StartTests.Play(StartTests.NAME + "tap BTN_BUILD\nwait 300\ntap STORE_GROUP_ROAD\nwait 100\ntap STORE_GROUP_HOUSE\n", () => (roads |= lists("BUILDING_ROAD")) && lists("BUILDING_HOUSE")),
				"roads listed: " + roads + ", " + Scenes.CurrentMainState());
		}

		[Fact]
		public void AStoredBuildingsCellTakesItOutAndPlacesIt()
		{
			// A road goes into the new city's storage once the city is shown; its cell in the storage
			// screen is selected, taken out and placed with the placement's OK.
			Assert.True(StartTests.Play(StartTests.NAME, JoinTests.InCity), "not in the city: " + Scenes.CurrentMainState());
			var user = Grid.GridFacade.Instance.currentUser;
			var road = Def<Models.Defs.BuildingParameterDef>.Get(11);
			user.storageBuildings.Add(road);
			// The storage opens on the tab it showed last, which a process keeps: a new one's.
			ViewModels.PanelStorage.PanelStorageViewModel.s_tabType = ViewModels.PanelStorage.PanelStorageViewModel.TabType.BUILDING;
			Assert.True(CityJobTests.Go("tap BtnBuildingModity\nwait 30\ntap STORAGE\ntap BUILDING_ROAD/OnSelect\ntap OnTake\ntap Attept\n",
				() => user.storageBuildings.Count(road) == 0 && user.buildings.Any(x => x.buildingParam == road)),
				"the road was not placed: " + Scenes.CurrentMainState() + "\n" + CityJobTests.printed);
		}

		[Fact]
		public void AStorageOpenedOnItsBuildingsAfterTheItemTabListsTheBuildings()
		{
			Assert.True(StartTests.Play(StartTests.NAME, JoinTests.InCity), "not in the city: " + Scenes.CurrentMainState());
			var user = Grid.GridFacade.Instance.currentUser;
			user.storageBuildings.Add(Def<Models.Defs.BuildingParameterDef>.Get(11));
			// The last storage was left on the item tab; this one is opened on the buildings.
			ViewModels.PanelStorage.PanelStorageViewModel.s_tabType = ViewModels.PanelStorage.PanelStorageViewModel.TabType.ITEM;
			var storage = new ViewModels.PanelStorage.PanelStorageViewModel(user, true);
			var rows = (System.Collections.Generic.List<ViewModels.ViewModel>)typeof(ViewModels.PanelStorage.PanelStorageViewModel)
				.GetProperty("items", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(storage);
			Assert.Contains(rows.SelectMany(x => ((ViewModels.PanelStorage.ContainerViewModel)x).items), x => x is ViewModels.PanelStorage.BuildingViewModel);
			storage.Dispose();
		}

		[Fact]
		public void TheMissionsAllTabListsThem()
		{
			Func<ViewModels.MissionListViewModel> list = () => Showing("MissionPanel")
				? PanelManager.Instance.GetPanel("MissionPanel").GetComponent<Binders.BindingContext>().viewModel as ViewModels.MissionListViewModel : null;
			Assert.True(StartTests.Play(StartTests.NAME + "tap BTN_MISSION\nwait 300\ntap OnAllTab\n", () => list() != null && list().isAllTab && list().missions.Any(x => x.def.name == "MISSION_1")),
				"no mission in the ALL tab: " + Scenes.CurrentMainState());
		}

		[Fact]
		public void AnItemsCellInTheDepotIsUsed()
		{
			// Two woods go into the new city's depot once the city is shown; the wood's cell is used,
			// which asks for the product-use screen with the wood.
			var given = false;
			Func<bool> using_ = () =>
			{
				if (!given && JoinTests.InCity())
				{
					Grid.GridFacade.Instance.currentUser.items.Add(Def<Models.Defs.ItemDef>.Get(1), 2);
					given = true;
				}
				var use = Showing("ProductUsePanel") ? (PanelProductUse)PanelManager.Instance.GetPanel("ProductUsePanel") : null;
				return use != null && use.UseItem.item.name == "ITEM_WOOD";
			};
			Assert.True(StartTests.Play(StartTests.NAME + "tap BTN_ITEM\ntap ITEM_WOOD/OnUse\n", using_), "the wood was not used: " + Scenes.CurrentMainState());
		}

		[Fact]
		public void TheSettingsPushToggleOpensThePushSettings()
		{
			Assert.True(StartTests.Play(StartTests.NAME + "tap BTN_CONFIG\nwait 100\ntap SetUpPanel/push\n", () => Scenes.CurrentMainState() == "PushSettingsState"),
				"no PushSettingsState: " + Scenes.CurrentMainState());
		}

		[Fact]
		public void TheSettingsSliderSetsTheMusicsVolumeAndAToggleTheAreaEffects()
		{
			// A drag from the slider's middle a quarter of its width left; the performance settings' toggle.
			Func<PlayerPrefsModel> prefs = () => App.Main.Instance == null ? null : App.Main.Instance.playerPrefsModel;
			Assert.True(StartTests.Play(StartTests.NAME + "tap BTN_CONFIG\nwait 100\ntap OnSlideBGM\ndrag 585 888 560 888\nwait 30\ntap OnAdvancedSettings\nwait 100\ntap OnHideAreaEffect/On\n",
				() => prefs() != null && prefs().BGMVolume == 0.25f && prefs().HideAreaEffect), "volume " + prefs().BGMVolume + ", area effects hidden " + prefs().HideAreaEffect);
		}

		[Fact]
		public void TheSettingsAccountCommandOpensTheAccountMenu()
		{
			Assert.True(StartTests.Play(StartTests.NAME + "tap BTN_CONFIG\nwait 100\ntap OnAccount\n", () => Scenes.CurrentMainState() == "AccountMenuState"),
				"no AccountMenuState: " + Scenes.CurrentMainState());
		}

		[Fact]
		public void TheSettingsCacheClearConfirmedRebootsToTheTitle()
		{
			var confirmed = false;
			Assert.True(StartTests.Play(StartTests.NAME + "tap BTN_CONFIG\nwait 100\ntap OnClearCache\nwait 100\ntap Ok\n",
				() => (confirmed |= Showing("GeneralConfirmPanel")) && Scenes.CurrentMainState() == "TitleState"), "no reboot after the confirm: " + Scenes.CurrentMainState());
		}

		[Fact]
		public void TheProfilesCommentIsTypedAndKept()
		{
			Assert.True(StartTests.Play(StartTests.NAME + "tap BTN_CONFIG\nwait 100\ntap ProfileButton\nwait 100\ntap OnChangeComment\ntap OnInputComment\ntext Hello\ntap OnOk\n",
				() => Scenes.CurrentMainState() == "MyProfileState" && Session.current.user.comment == "Hello"), "no comment kept: " + Scenes.CurrentMainState());
		}

		[Fact]
		public void TheLevelUpScreensUpgradeChecksTheCoin()
		{
			// A new city's head office costs more coin than the start's to raise.
			Assert.True(StartTests.Play(StartTests.NAME + "tap b_BUILDING_HEAD_OFFICE_11\nwait 30\ntap levelup\nwait 100\ntap OnClickUpgrade\n", () => Showing("InsufficientPanel")),
				"no coin shortage shown: " + Scenes.CurrentMainState());
			Assert.Equal("BuildingLevelUpState", Scenes.CurrentMainState());
		}

		[Fact]
		public void AMissionsRowStartsIt()
		{
			Func<bool> started = () => Scenes.CurrentMainState() == "MissionState" && Session.current.user.missions.Any(x => x.def.name == "MISSION_2" && x.started);
			Assert.True(StartTests.Play(StartTests.NAME + "tap BTN_MISSION\nwait 300\ntap MISSION_2/OnAccept\n", started), "the mission did not start: " + Scenes.CurrentMainState());
			// Its condition's row opens the shop on its building's store, the coin maker's.
			Func<bool> store = () => Showing("BuildPanel") && ((PanelBuild)PanelManager.Instance.GetPanel("BuildPanel")).BuildingList.GetObjects()
				.Any(x => x.GetDynamicScrollContext() is IStoreItem && ((IStoreItem)x.GetDynamicScrollContext()).name == "BUILDING_SHOP");
			Assert.True(CityJobTests.Go("wait 100\ntap MISSION_2/OnSelect\nwait 100\ntap selectedMission/conditions/Items/ListItem(Clone)/OnSelect\n", store),
				"the shop did not open on the coin maker: " + Scenes.CurrentMainState());
		}

		[Fact]
		public void ThePresentBoxAcceptsAll()
		{
			// The answer of the accept-all request opens its confirmation.
			Assert.True(StartTests.Play(StartTests.NAME + "tap BTN_PRESENT\nwait 300\ntap OnAcceptAll\n", () => Showing("PresentConfirmPanel")),
				"no accept-all answer: " + Scenes.CurrentMainState());
		}

		[Fact]
		public void APresentsRowAcceptsIt()
		{
			// A present joins the box's list once it is open; its row hands it to OnAccept, whose
			// answer (the stand-in holds no such present) is shown.
			var given = false;
			Func<bool> answered = () =>
			{
				var box = Showing("PresentPanel") ? PanelManager.Instance.GetPanel("PresentPanel").GetComponent<Binders.BindingContext>().viewModel as ViewModels.PresentListViewModel : null;
				if (!given && box != null)
				{
					box.AppendPresent(new[] { new PresentModel() });
					given = true;
				}
				return given && Showing("PresentConfirmPanel");
			};
			Assert.True(StartTests.Play(StartTests.NAME + "tap BTN_PRESENT\nwait 300\ntap presents#0/OnAccept\n", answered), "no answer to the accept: " + Scenes.CurrentMainState());
		}

		[Fact]
		public void TheHudsFriendCommandLeadsThroughThePassportToTheFriendList()
		{
			// A new player reads the passport's manual and is offered the visitors the data holds (1 and 2),
			// the one shown (1) in its colours, chooses its second colour and confirms it, which sends the passport
			// and opens the friend list; the next login keeps it.
			Func<string[]> characters = () => UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.GameObject)).Cast<UnityEngine.GameObject>()
				.Where(x => x.name == "OnTapCharacterType").SelectMany(x => x.transform.Cast<UnityEngine.Transform>()).Select(x => x.name).ToArray();
			Assert.True(StartTests.Play(StartTests.NAME + "tap OnFriend\ntap RequestClose\n", () => characters().Length > 0), "no passport: " + Scenes.CurrentMainState());
			Assert.Equal(new[] { "1", "2" }, characters());
			Assert.True(SocialJobTests.Taps("tap rightItem/OnSelect\ntap OnNext\ntap VisitorConfirmPanel/OnNext\n", () => Showing("FriendPanel2")),
				"no friend list: " + Scenes.CurrentMainState());
			Assert.Equal(new[] { 1, 1 }, new[] { Session.current.user.passport.passportId, Session.current.user.passport.variationNum });
			Assert.Equal("FriendSelectState", Scenes.CurrentMainState());
			Assert.True(CityJobTests.LogInAgain(() => Scenes.CurrentMainState() == "InGameState"), "next login: " + Scenes.CurrentMainState());
			Assert.Equal(new[] { 1, 1 }, new[] { Session.current.user.passport.passportId, Session.current.user.passport.variationNum });
		}

		[Fact]
		public void TheHudsRankingOpensItsRewardBannerWhichCloses()
		{
			// The banner's page (WebViewState) shows in the ranking's web view panel and closes back to the ranking.
			var web = false;
			Assert.True(StartTests.Play(StartTests.NAME + "tap OnRanking\nwait 300\ntap OnRewardBanner\nwait 300\ntap OnRequestClose\n",
				() => (web |= PanelManager.Instance != null && PanelManager.Instance.GetPanel("WebViewRankingPanel") is PanelWebViewRanking) && Scenes.CurrentMainState() == "StarCoinRankingState"),
				"no ranking's banner closed: " + Scenes.CurrentMainState());
		}

		[Fact]
		public void TheNextAreasArrowReleasesItAndMovesThere()
		{
			// A new city's neighbour is locked: its arrow asks to release it, which the OK does; its
			// arrow then leads there.
			Assert.True(StartTests.Play(StartTests.NAME + "tap LockedButton\nwait 100\ntap Ok\nwait 200\ntap ArrowButton\n",
				() => Scenes.CurrentMainState() == "InGameState" && Session.current.self.area.def.id == 2), "not in the next area: " + Scenes.CurrentMainState());
		}

		[Fact]
		public void ALaterLoginsCameraSharesTheCityAndGivesItBack()
		{
			// A later login (once the server holds the first tutorial scene played) holds the day's
			// share reward: the HUD's camera opens the share screen, whose close gives the city back
			// to the HUD's taps.
			var first = Def<Models.Defs.SceneDef>.GetAll().Min(x => x.id);
			Func<Server.UserRecord> player = () => m_start.m_server.users.all.SingleOrDefault();
			Assert.True(StartTests.Play(StartTests.NAME, () => player() != null && player().city != null
				&& !Server.Trees.List(player().city, "scenes").Any(x => Convert.ToInt32(x) == first)), "first login: " + Scenes.CurrentMainState());
			Singleton<AssetVersionManager>.Reset();
			UnityEngine.Engine.Reset();
			var shared = false;
			Assert.True(StartTests.Play("wait 300\ntap OnCamera\ntap OnRequestClose\nwait 100\ntap OnOpenPictureBook\n",
				() => (shared |= Scenes.CurrentMainState() == "ShareScreenShotState") && Showing("PictureBookPanel")), "shared: " + shared + ", " + Scenes.CurrentMainState());
		}

		/// <summary>
		/// The share by Twitter: the day's first share puts the day's reward into the present
		/// box and its dialog says so; the second puts none in, and its dialog says it was posted.
		/// </summary>
		[Fact]
		public void TheDaysFirstShareByTwitterPaysItsRewardIntoThePresentBoxAndTheSecondNone()
		{
			Func<Message.Common_msg, bool> says = id => Showing("GeneralAlertPanel") && PanelManager.Instance.GetPanel("GeneralAlertPanel").GetComponentsInChildren<UnityEngine.TextMesh>(true).Any(x => x.text == GameString.GetString(id));
			Assert.True(StartTests.Play(StartTests.NAME + "tap OnCamera\nwait 60\ntap OnTwitter\n", () => says(Message.Common_msg.SHARE_POST_PRESENT)), "no present dialog: " + Scenes.CurrentMainState());
			var player = m_start.m_server.users.all.Single();
			Assert.Equal("COIN", ((System.Collections.Generic.Dictionary<string, object>)player.presents.Single()["item"])["type"]);
			Assert.True(CityJobTests.Go("wait 100\ntap okButton\nwait 100\ntap OnCamera\nwait 60\ntap OnTwitter\n", () => says(Message.Common_msg.SHARE_POST_SUCCESS)), "no posted dialog: " + Scenes.CurrentMainState());
			Assert.True(CityJobTests.Go("wait 100\ntap okButton\n", () => Scenes.CurrentMainState() == "InGameState"), "not closed: " + Scenes.CurrentMainState());
			Assert.Single(player.presents);
		}

		[Fact]
		public void AShareByFacebookShowsItsDialogWhoseOkClosesTheScreen()
		{
			Assert.True(StartTests.Play(StartTests.NAME + "tap OnCamera\nwait 60\ntap OnFacebook\n", () => Showing("GeneralAlertPanel")
				&& PanelManager.Instance.GetPanel("GeneralAlertPanel").GetComponentsInChildren<UnityEngine.TextMesh>(true).Any(x => x.text == GameString.GetString(Message.Common_msg.SHARE_POST_PRESENT))), "no dialog: " + Scenes.CurrentMainState());
			Assert.True(CityJobTests.Go("wait 100\ntap okButton\n", () => Scenes.CurrentMainState() == "InGameState"), "not closed: " + Scenes.CurrentMainState());
		}
	}
}
