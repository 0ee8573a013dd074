using System;
using System.Linq;
using President.Models;
using President.Player;
using Xunit;

namespace President.Tests.Unit
{
	/// <summary>
	/// The building jobs, played from the Player's start as StartTests plays it (the server
	/// stand-in in process on a free port, a new user who has played the first tutorial scene).
	/// </summary>
	public class BuildingJobTests : IDisposable
	{
		readonly StartTests m_start = new StartTests();

		public void Dispose()
		{
			m_start.Dispose();
		}

		static Grid.Building Find(string name)
		{
			return Grid.GridFacade.Instance == null ? null : Grid.GridFacade.Instance.buildings.FirstOrDefault(x => x.model.def.name == name);
		}

		/// <summary>
		/// Buys the shop's building of the category and places it; once built (10 s of the wall
		/// clock, if it takes any) its bar's complete button completes it, and selecting it shows its balloon.
		/// </summary>
		static BuildingInfo Build(string group, string name, bool inCity = false)
		{
			var taps = "tap BTN_BUILD\nwait 300\ntap " + group + "\nwait 100\ntap " + name + "\nwait 100\ntap 320 400\nwait 10\ntap Attept\n";
			Assert.True(inCity ? Tap(taps, () => Find(name) != null) : StartTests.Play(StartTests.NAME + taps, () => Find(name) != null), "no " + name + ": " + Scenes.CurrentMainState());
			var model = (BuildingModel)Find(name).model;
			// One that takes no time to build (the railway depot) is complete at once.
			if (!model.completed)
			{
				Complete(name);
			}
			Assert.True(model.completed, name + " not completed");
			return Select(name);
		}

		/// <summary>
		/// Selects the building as a tap on it does, and gives its balloon.
		/// </summary>
		static BuildingInfo Select(string name)
		{
			Grid.GridInput.Instance.SelectBuilding(Find(name), true);
			return (BuildingInfo)UnityEngine.Object.FindObjectsOfType(typeof(BuildingInfo)).Single(x => ((BuildingInfo)x).gameObject.activeInHierarchy && x.name.EndsWith("(Clone)"));
		}

		/// <summary>
		/// The taps on the city shown, a frame each, until done (at most 3000 frames).
		/// </summary>
		static bool Tap(string taps, Func<bool> done)
		{
			var fingers = new Fingers(new System.IO.StringReader(taps));
			fingers.Start();
			for (var frame = 0; frame < 3000 && !done(); frame++)
			{
				fingers.Apply();
				UnityEngine.Engine.Step();
			}
			return done();
		}

		/// <summary>
		/// Once the building's work is done on the wall clock, its complete button completes it:
		/// the bar's of a building under construction, the promotion's (shown over the building)
		/// of a level-up or rank-up.
		/// </summary>
		static void Complete(string name)
		{
			var model = (BuildingModel)Find(name).model;
			UnityEngine.Engine.realTime = true;
			UnityEngine.Engine.RunUntil(() => model.isCompletable || model.isPromotionCompletable, 600);
			UnityEngine.Engine.realTime = false;
			UnityEngine.Engine.RunFrames(30);
			if (model.toBePromoted)
			{
				var holder = (PrefabHolder<UnityEngine.GameObject>)typeof(Grid.PromotionController).GetField("m_buttonInstance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Find(name).GetComponent<Grid.PromotionController>());
				holder.instance.GetComponentInChildren<Button>().OnClick(null);
			}
			else
			{
				Find(name).GetComponentsInChildren<Grid.BuildingBar>(true).First(x => x.CompleteIcon != null && x.CompleteIcon.activeInHierarchy).CompleteButton.OnClick(null);
			}
			UnityEngine.Engine.RunFrames(30);
		}

		/// <summary>
		/// The command of the open panel, as its button sends it.
		/// </summary>
		static void Press(string panel, string command)
		{
			Views.PanelManager.Instance.GetPanel(panel).GetComponent<Binders.BindingContext>().Invoke(command, null);
			UnityEngine.Engine.RunFrames(30);
		}

		/// <summary>
		/// The finished building's balloon holds the section and its button opens the screen.
		/// </summary>
		static void Opens(string group, string name, string section, string state, bool inCity = false)
		{
			var balloon = Build(group, name, inCity);
			var content = balloon.GetComponentsInChildren<BuildingInfoContent>(true).Single(x => x.name == section + "Section");
			Assert.True(content.gameObject.activeSelf, "no " + section + " section: " + string.Join(",", balloon.GetComponentsInChildren<BuildingInfoContent>().Select(x => x.name)));
			balloon.GetComponent<Binders.BindingContext>().Invoke(section);
			UnityEngine.Engine.RunUntil(() => Scenes.CurrentMainState() == state, 300);
			Assert.Equal(state, Scenes.CurrentMainState());
		}

		[Fact]
		public void AFinishedPortsBalloonOpensTheShipping()
		{
			// The balloon made while the port was placed showed its construction; shown again
			// after completion it holds the shipping section.
			Opens("STORE_GROUP_PRODUCTION", "BUILDING_PORT", "Shipping", "ShippingState");
			// Back in the city, five woods from the shop's items (the other 50 coin); the port's first
			// order asks two of them and pays twice their sale coin.
			var wood = Def<Models.Defs.ItemDef>.Get(1);
			Assert.True(Tap("key Escape\nwait 100\ntap BTN_BUILD\nwait 300\ntap STORE_GROUP_ITEM\nwait 100\ntap STORE_ITEM_WOOD\nwait 100\ntap Ok\nwait 100\nkey Escape\n", () => Session.current.user.items.GetCount(wood) == 5 && Scenes.CurrentMainState() == "InGameState"), "no wood: " + Scenes.CurrentMainState());
			Select("BUILDING_PORT").GetComponent<Binders.BindingContext>().Invoke("Shipping");
			var order = (ViewModels.ShippingViewModel)Bound<ViewModels.ShippingListViewModel>().shippings.First();
			Send(order, "OnShip");
			var port = (BuildingModel)Find("BUILDING_PORT").model;
			Assert.True(UnityEngine.Engine.RunUntil(() => !port.shippings.Contains(order.model), 300), "the order stays");
			Assert.Equal(3, Session.current.user.items.GetCount(wood));
			Assert.Equal(2 * 10 * 2, (long)Session.current.user.coin);
		}

		[Fact]
		public void ACoinMakersRemodelIsDeliveredDevelopedAndCompleted()
		{
			Opens("STORE_GROUP_COMMERCE", "BUILDING_SHOP", "Remodel", "BuildingRemodelState");
			var panel = Bound<ViewModels.BuildingRemodelViewModel>();
			var remodel = panel.remodelList.Single();
			Send(remodel, "OnSelect");
			var coin = remodel.needPrice.Single();
			Send(coin, "OnSelect");
			Send(coin, "OnSlideMove", 1f);
			Send(coin, "OnDelivery");
			Assert.Equal(40, (long)Session.current.user.coin);
			Send(remodel, "OnDevelop");
			var model = ((BuildingModel)Find("BUILDING_SHOP").model).remodels.Single();
			Assert.True(model.isdeveloping);
			UnityEngine.Engine.realTime = true;
			UnityEngine.Engine.RunUntil(() => model.isCompletable, 600);
			UnityEngine.Engine.realTime = false;
			Send(remodel, "OnDevelopComplete");
			UnityEngine.Engine.RunUntil(() => Scenes.CurrentMainState() == "InGameState", 300);
			Assert.Equal(1, ((BuildingModel)Find("BUILDING_SHOP").model).completeRemodelCount);
		}

		[Fact]
		public void ARemodelsPriceIsDeliveredWithNoPriceSelected()
		{
			Opens("STORE_GROUP_COMMERCE", "BUILDING_SHOP", "Remodel", "BuildingRemodelState");
			var remodel = Bound<ViewModels.BuildingRemodelViewModel>().remodelList.Single();
			Send(remodel, "OnSelect");
			var coin = remodel.needPrice.Single();
			Send(coin, "OnSlideMove", 1f);
			Send(coin, "OnDelivery");
			Assert.Equal(40, (long)Session.current.user.coin);
		}

		/// <summary>A house built, its level-up closed, and the row's storage button putting it into storage.</summary>
		static void StoreAHouse()
		{
			Build("STORE_GROUP_HOUSE", "BUILDING_HOUSE");
			UnityEngine.Engine.RunUntil(() => Scenes.CurrentMainState() == "LevelUpState", 300);
			Press("PlayerLevelupPanel", "OnRequestClose");
			UnityEngine.Engine.RunUntil(() => Scenes.CurrentMainState() == "InGameState", 3000);
			// The row's storage button puts the selected house into storage.
			Grid.GridInput.Instance.SelectBuilding(Find("BUILDING_HOUSE"), true);
			GameUI.Instance.BuildingStorage();
		}

		[Fact]
		public void ARecycleLaboRecyclesAStoredHouseIntoABrickThatEvolvesIntoAPlank()
		{
			StoreAHouse();
			UnityEngine.Engine.RunUntil(() => Find("BUILDING_HOUSE") == null, 300);
			// A laboratory is one as soon as the city holds it, not from the next login on.
			Opens("STORE_GROUP_PRODUCTION", "BUILDING_RECYCLE_LABO", "ExpansionConvert", "ExpansionConvertState", true);
			UnityEngine.Engine.RunUntil(() => Session.current.isRecyclesLoaded, 300);
			var panel = Bound<ViewModels.PanelStorage.PanelExpansionConvertStorageViewModel>();
			Send(panel, "OnStorageTab");
			Send(panel.GetItemView().Single(), "OnSelect");
			Send(panel, "OnConvert");
			UnityEngine.Engine.RunFrames(30);
			Press("BuildingExpansionConvertPanel", "OnClickConvertButton");
			UnityEngine.Engine.RunUntil(() => Session.current.user.items.GetCount(Def<Models.Defs.ItemDef>.Get(2)) == 1, 300);
			Assert.Equal(1, Session.current.user.items.GetCount(Def<Models.Defs.ItemDef>.Get(2)));
			Assert.Equal(0, Session.current.user.storageBuildings.Count(Def<Models.Defs.BuildingParameterDef>.Get(811)));
			// The last one recycled, the lists come again; the brick evolves into a plank for 10 coin.
			UnityEngine.Engine.RunUntil(() => Session.current.isEvolutionsLoaded && Session.current.evolutions.Any(), 300);
			Send(panel, "OnItemTab");
			Send(panel.GetItemView().Single(), "OnSelect");
			Send(panel, "OnSell");
			UnityEngine.Engine.RunFrames(30);
			// Its button shows while the model can evolve (canEvolution: the coin, no try under way).
			var button = Views.PanelManager.Instance.GetPanel("ItemSmeltingPanel").transform.Find("EvolutionButton").gameObject;
			Assert.True(button.activeSelf);
			Press("ItemSmeltingPanel", "Evolution");
			Assert.False(button.activeSelf);
			UnityEngine.Engine.RunUntil(() => Session.current.user.items.GetCount(Def<Models.Defs.ItemDef>.Get(3)) == 1, 300);
			Assert.Equal(1, Session.current.user.items.GetCount(Def<Models.Defs.ItemDef>.Get(3)));
			Assert.Equal(100 - 20 - 50 - 10, (long)Session.current.user.coin);
			// The brick evolved away is not among the next login's items.
			Singleton<AssetVersionManager>.Reset();
			UnityEngine.Engine.Reset();
			Assert.True(StartTests.Play("", JoinTests.InCity), "no next login: " + Scenes.CurrentMainState());
			Assert.Null(Session.current.user.items.Get(Def<Models.Defs.ItemDef>.Get(2)));
		}

		/// <summary>
		/// The storage's convert: a stored house's convert panel converts none at a count of
		/// 0, and at 1 (its confirm's OK) turns it into its convert item, a brick.
		/// </summary>
		[Fact]
		public void AStoredHouseConvertsIntoABrickButNotAtACountOfNone()
		{
			StoreAHouse();
			var house = Def<Models.Defs.BuildingParameterDef>.Get(811);
			var brick = Def<Models.Defs.ItemDef>.Get(2);
			Func<string, bool> shown = x => Views.PanelManager.Instance.HasPanel(x);
			Assert.True(Tap("wait 100\ntap BtnBuildingModity\nwait 30\ntap STORAGE\nwait 300\ntap OnStorageTab\nwait 30\ntap BUILDING_HOUSE/OnSelect\nwait 30\ntap OnConvert\n", () => shown("BuildingConvertPanel")), "no convert panel: " + Scenes.CurrentMainState());
			Assert.False(Tap("wait 60\ntap OnClickMinus\nwait 30\ntap OnClickConvertButton\n", () => shown("GeneralConfirmPanel")), "a count of none converts");
			Assert.Equal(1, Session.current.user.storageBuildings.Count(house));
			Assert.True(Tap("tap OnClickPlus\nwait 30\ntap OnClickConvertButton\nwait 100\ntap Ok\n", () => Session.current.user.items.GetCount(brick) == 1), "no brick: " + Scenes.CurrentMainState());
			Assert.Equal(0, Session.current.user.storageBuildings.Count(house));
		}

		/// <summary>
		/// The storage's sale: of the five woods bought in the shop, chosen in the sell menu,
		/// a count of none sells none and a count of two sells two for their sale coin, as the server keeps;
		/// the other three sold, the next login holds no wood.
		/// </summary>
		[Fact]
		public void StoredWoodsSellAtTheCountChosenButNotAtNone()
		{
			var wood = Def<Models.Defs.ItemDef>.Get(1);
			Func<int> held = () => Server.Trees.List(Server.Trees.User(m_start.m_server.users.all.Single()), "items").OfType<System.Collections.Generic.Dictionary<string, object>>().Where(x => Convert.ToInt32(x["itemId"]) == 1).Sum(x => Convert.ToInt32(x["count"]));
			Assert.True(StartTests.Play(StartTests.NAME + "tap BTN_BUILD\nwait 300\ntap STORE_GROUP_ITEM\nwait 100\ntap STORE_ITEM_WOOD\nwait 100\ntap Ok\nwait 100\nkey Escape\nwait 100\ntap BtnBuildingModity\nwait 30\ntap STORAGE\n",
				() => Scenes.CurrentMainState() == "StorageState"), "no storage: " + Scenes.CurrentMainState());
			Assert.False(Tap("wait 300\ntap OnItemTab\nwait 30\ntap ITEM_WOOD/OnSelect\nwait 30\ntap OnSell\nwait 30\ntap OnSellExecute\n", () => Session.current.user.items.GetCount(wood) != 5), "a count of none sells");
			Assert.True(Tap("tap ITEM_WOOD/OnPlus\nwait 10\ntap ITEM_WOOD/OnPlus\nwait 30\ntap OnSellExecute\n", () => held() == 3), "not sold: " + Session.current.user.items.GetCount(wood));
			Assert.Equal(50 + 2 * 10, (long)Session.current.user.coin);
			Assert.True(Tap("wait 30\ntap ITEM_WOOD/OnSelect\nwait 30\ntap OnSell\nwait 30\ntap ITEM_WOOD/OnPlus\nwait 10\ntap ITEM_WOOD/OnPlus\nwait 10\ntap ITEM_WOOD/OnPlus\nwait 30\ntap OnSellExecute\n", () => held() == 0), "not sold out: " + held());
			Singleton<AssetVersionManager>.Reset();
			UnityEngine.Engine.Reset();
			Assert.True(StartTests.Play("", JoinTests.InCity), "no next login: " + Scenes.CurrentMainState());
			Assert.Null(Session.current.user.items.Get(wood));
		}

		[Fact]
		public void ARailwayDepotBesideAStationRunsItsTrainAndTakesOneBoughtInTheShop()
		{
			// The station, and the depot put down where the placement starts, beside it: joined by rail.
			var station = "tap BTN_BUILD\nwait 300\ntap STORE_GROUP_ROAD\nwait 100\ntap BUILDING_STATION\nwait 100\ntap 240 440\nwait 10\ntap Attept\nwait 100\n";
			var depot = "tap BTN_BUILD\nwait 300\ntap STORE_GROUP_ROAD\nwait 100\ntap BUILDING_RAILWAY_DEPOT\nwait 100\ntap Attept\n";
			Assert.True(StartTests.Play(StartTests.NAME + station + depot, () => Find("BUILDING_RAILWAY_DEPOT") != null), "no depot: " + Scenes.CurrentMainState());
			Func<Grid.MobTrain> train = () => UnityEngine.Object.FindObjectsOfType(typeof(Grid.MobTrain)).Cast<Grid.MobTrain>().SingleOrDefault();
			Assert.True(UnityEngine.Engine.RunUntil(() => train() != null && train().GetCurrentState() is Grid.TrainEntryStationState, 300), "no train comes into the station");
			Assert.Equal(1, train().station.train.id);

			// The express from the shop's items (30 coin), set on the depot from its station screen.
			var express = Def<Models.Defs.ItemDef>.Get(7);
			Assert.True(Tap("tap BTN_BUILD\nwait 300\ntap STORE_GROUP_ITEM\nwait 100\ntap STORE_ITEM_EXPRESS\nwait 100\ntap Ok\nwait 100\nkey Escape\n", () => Session.current.user.items.GetCount(express) == 1 && Scenes.CurrentMainState() == "InGameState"), "no express: " + Scenes.CurrentMainState());
			Select("BUILDING_RAILWAY_DEPOT").GetComponent<Binders.BindingContext>().Invoke("Station");
			var panel = Bound<ViewModels.BuildingStationViewModel>();
			Send(panel.items.Cast<App.MainStates.TrainItemViewModel>().Single(x => x.name == "ITEM_EXPRESS"), "OnSelect");
			Send(panel, "OnSetTrain");
			Assert.True(UnityEngine.Engine.RunUntil(() => train() != null && train().station.train.id == 2, 300), "the express does not run");
			Assert.Equal(0, Session.current.user.items.GetCount(express));
			// The server keeps it for the next login.
			UnityEngine.Engine.RunFrames(120);
			var city = m_start.m_server.users.all.Single().city;
			Assert.Equal(2, Convert.ToInt32(((System.Collections.Generic.Dictionary<string, object>)((System.Collections.Generic.List<object>)city["stations"]).Single())["train"]));
			// The set button follows selectable: none for the express set, one for the default chosen.
			Func<bool> setButton = () => UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.GameObject)).Any(x => x.name == "OnSetTrain");
			Assert.False(setButton(), "the express set offers OnSetTrain");
			Send(panel.items.Cast<App.MainStates.TrainItemViewModel>().Single(x => x.name == "ITEM_TRAIN"), "OnSelect");
			Assert.True(UnityEngine.Engine.RunUntil(setButton, 30), "the default chosen offers no OnSetTrain");
		}

		[Fact]
		public void ASpaGatesBalloonTakesThePlayerIntoTheSpaArea()
		{
			// The gate's inner-area skill releases the spa area and moves there through the gate.
			Opens("STORE_GROUP_PARK", "BUILDING_SPA_GATE", "Casino", "ChangeAreaState");
			Assert.True(UnityEngine.Engine.RunUntil(() => Scenes.CurrentMainState() == "InGameState", 600), "not in the area: " + Scenes.CurrentMainState());
			Assert.True(Session.current.user.area.isSpaArea);
		}

		[Fact]
		public void ASpaGatesMoveWhoseLoginFailsShowsTheError()
		{
			// The login after the move answers an error and no model, as a failed request does.
			Opens("STORE_GROUP_PARK", "BUILDING_SPA_GATE", "Casino", "ChangeAreaState");
			var state = SingletonBehaviour<App.Main>.Instance.GetCurrentState<App.Main>();
			typeof(App.MainStates.ChangeAreaState).GetMethod("OnLogin", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(state, new object[] { new Error(1, "login failed", null, ErrorType.NORMAL, false), null });
			Assert.True(Views.PanelManager.Instance.HasPanel("GeneralAlertPanel"), "no alert");
		}

		[Fact]
		public void ACasinosBalloonEntersTheBetPvPWhichNoEndedBattleRefuses()
		{
			// The bet list holds no ended battle, so the city comes back without a login or alert.
			Opens("STORE_GROUP_COMMERCE", "BUILDING_CASINO", "Casino", "BetMultiSelectState");
			Assert.True(UnityEngine.Engine.RunUntil(() => Scenes.CurrentMainState() == "InGameState", 300), "not in the city: " + Scenes.CurrentMainState());
			Assert.False(Views.PanelManager.Instance.HasPanel("GeneralAlertPanel"));
		}

		[Fact]
		public void ASocialExchangeAsksTheOthersForAnItemOnceADay()
		{
			Opens("STORE_GROUP_COMMERCE", "BUILDING_SOCIAL_EXCHANGE", "Exchange", "ExchangeState");
			// The request's list of items; the wood chosen and confirmed is asked for.
			Func<bool> ask = () =>
			{
				UnityEngine.Engine.RunUntil(() => Views.PanelManager.Instance.GetPanel("SocialPanel").GetComponent<Binders.BindingContext>().viewModel is ViewModels.SocialExchangeInfoViewModel, 300);
				Press("SocialPanel", "OnRequest");
				UnityEngine.Engine.RunUntil(() => Views.PanelManager.Instance.GetPanel("ItemSelectPanel") != null, 300);
				var list = (ViewModels.ItemListViewModel)Views.PanelManager.Instance.GetPanel("ItemSelectPanel").GetComponent<Binders.BindingContext>().viewModel;
				Send(list.GetItems().First(x => x.name == "ITEM_WOOD"), "OnSelect");
				UnityEngine.Engine.RunFrames(30);
				Views.PanelManager.Instance.GetPanel("GeneralConfirmPanel").gameObject.SendMessage("Ok", null);
				UnityEngine.Engine.RunFrames(60);
				return m_start.m_server.users.all.Single().exchangeRequest != null;
			};
			Assert.True(ask(), "no request kept");
			var request = m_start.m_server.users.all.Single().exchangeRequest;
			Assert.Equal(1, request.itemId);
			// A second the same day is refused, the first kept.
			ask();
			Assert.Same(request, m_start.m_server.users.all.Single().exchangeRequest);
		}
	
		/// <summary>
		/// The view model bound to an open panel of the type.
		/// </summary>
		static T Bound<T>() where T : ViewModels.ViewModel
		{
			T found = null;
			UnityEngine.Engine.RunUntil(() => (found = UnityEngine.Object.FindObjectsOfType(typeof(Binders.BindingContext)).Select(x => ((Binders.BindingContext)x).viewModel).OfType<T>().FirstOrDefault()) != null, 300);
			Assert.True(found != null, "no " + typeof(T).Name);
			return found;
		}

		/// <summary>
		/// Sends a command of the view model as its button would (BindingContext.Invoke).
		/// </summary>
		static void Send(object viewModel, string command, params object[] args)
		{
			var flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
			var field = viewModel.GetType().GetField(command, flags);
			if (field != null)
			{
				((Delegate)field.GetValue(viewModel)).DynamicInvoke(args);
				return;
			}
			viewModel.GetType().GetMethod(command, flags).Invoke(viewModel, args);
		}

		[Fact]
		public void ADevelopLaboDevelopsABuildingIntoThePresentBox()
		{
			Opens("STORE_GROUP_PRODUCTION", "BUILDING_DEVELOP_LABO", "BuildingDevelopment", "BuildingDevelopmentState");
			var panel = Bound<ViewModels.PanelStorage.PanelBuildingDevelopmentViewModel>();
			UnityEngine.Engine.RunUntil(() => Session.current.isDevelopBuildongsLoaded && Session.current.isLabosLoaded, 300);
			var rows = panel.GetItemView().Cast<ViewModels.PanelStorage.BuildingDevViewModel>().ToList();
			Assert.Equal(new[] { "BUILDING_APARTMENT", "BUILDING_CASINO" }, rows.Select(x => x.name));
			// The row's info: its coin delivered (the 50 left after the labo pay the apartment's 30), started, and completed on its time.
			Send(rows[0], "OnSelect");
			Send(panel, "OnDevInfo");
			var info = Bound<ViewModels.BuildingDevelopmentInfoViewModel>().selectDevelopment;
			var coin = info.needPrice.Single();
			Send(coin, "OnSelect");
			Send(coin, "OnSlideMove", 1f);
			Send(coin, "OnDelivery");
			Assert.Equal(20, (long)Session.current.user.coin);
			Send(info, "OnDevelop");
			UnityEngine.Engine.realTime = true;
			UnityEngine.Engine.RunUntil(() => rows[0].dev.isCompletable, 600);
			UnityEngine.Engine.realTime = false;
			Send(info, "OnDevelopComplete");
			// The actions go to the server in their next batch.
			var presents = 0;
			UnityEngine.Engine.RunUntil(() =>
			{
				new Models.Apis.PresentCount().Request((e, r) => presents = r.notice);
				UnityEngine.Engine.RunFrames(30);
				return presents == 1;
			}, 20);
			Assert.Equal(1, presents);

			// The casino's 40 coin, past the 20 held, are lacking.
			Send(panel.GetItemView().Cast<ViewModels.PanelStorage.BuildingDevViewModel>().Single(x => x.name == "BUILDING_CASINO"), "OnSelect");
			Send(panel, "OnDevInfo");
			coin = Bound<ViewModels.BuildingDevelopmentInfoViewModel>().selectDevelopment.needPrice.Single();
			Send(coin, "OnSelect");
			for (var i = 0; i <= 20; i++)
			{
				Send(coin, "OnPlus");
			}
			Assert.Equal(20, coin.deliveryCount);
			UnityEngine.Engine.RunFrames(10);
			Assert.Contains(UnityEngine.Object.FindObjectsOfType(typeof(AlertMessage)).Cast<AlertMessage>(), x => x.GetComponent<UnityEngine.TextMesh>().text == GameString.GetString(Message.Common_msg.INSUFFICIENT_ITEM_TITLE));
		}
	
		[Fact]
		public void ADevelopLabosBalloonGoesWhileNoDevelopmentIsCompletable()
		{
			Build("STORE_GROUP_PRODUCTION", "BUILDING_DEVELOP_LABO");
			var labo = Find("BUILDING_DEVELOP_LABO");
			var key = labo.model.def.id.ToString();
			UnityEngine.Engine.RunUntil(() => Session.current.isLabosLoaded && Session.current.getIsDevelopBuildongsLoadedDic(key), 300);
			Assert.NotEmpty(Session.current.getDevelopBuildongsDic(key));
			// The balloon up (as a completable development put it), the labo's next pass finds
			// none completable among its developments and hides it.
			var balloon = (PrefabHolder)typeof(Grid.BuildingHandlers.CraftController).GetField("m_buildingBarInstance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(labo.GetComponent<Grid.BuildingHandlers.CraftController>());
			balloon.SafeSetActive(true);
			UnityEngine.Engine.RunFrames(60);
			Assert.False(balloon.isActive);
		}

		[Fact]
		public void ADevelopmentsPriceDeliveredInFullTakesNoMoreOnPlus()
		{
			Opens("STORE_GROUP_PRODUCTION", "BUILDING_DEVELOP_LABO", "BuildingDevelopment", "BuildingDevelopmentState");
			var panel = Bound<ViewModels.PanelStorage.PanelBuildingDevelopmentViewModel>();
			UnityEngine.Engine.RunUntil(() => Session.current.isDevelopBuildongsLoaded && Session.current.isLabosLoaded, 300);
			Send(panel.GetItemView().Cast<ViewModels.PanelStorage.BuildingDevViewModel>().First(), "OnSelect");
			Send(panel, "OnDevInfo");
			var coin = Bound<ViewModels.BuildingDevelopmentInfoViewModel>().selectDevelopment.needPrice.Single();
			Send(coin, "OnSelect");
			Send(coin, "OnSlideMove", 1f);
			Send(coin, "OnDelivery");
			Send(coin, "OnPlus");
			Assert.Equal(0, coin.deliveryCount);
		}

		[Fact]
		public void AParkRanksUpToAnApartment()
		{
			Build("STORE_GROUP_PARK", "BUILDING_PARK");
			// The apartment takes a wood: the depot's wood used on the park's tab of the product-use
			// screen opens its rank-up, whose upgrade pays the coin and the wood and starts.
			var wood = Def<Models.Defs.ItemDef>.Get(1);
			Session.current.user.items.Add(wood, 1);
			GameUI.Instance.ShowProductUse(new ItemModel(wood, 1));
			UnityEngine.Engine.RunFrames(30);
			UnityEngine.Object.FindObjectsOfType(typeof(ProductUseBuildingTab)).Cast<ProductUseBuildingTab>().Single(x => x.name.EndsWith("(Clone)"))
				.transform.Find("Use").GetComponent<Button>().OnClick(null);
			UnityEngine.Engine.RunFrames(30);
			Assert.Equal("BuildingUpgradeState", Scenes.CurrentMainState());
			Press("RankUp", "OnClickUpgrade");
			Assert.Equal(100 - 20 - 40, (long)Session.current.user.coin);
			Assert.Equal(0, Session.current.user.items.GetCount(wood));
			Complete("BUILDING_PARK");
			Assert.Equal("BUILDING_APARTMENT", Grid.GridFacade.Instance.buildings.Single(x => x.model.def.id != 11 && !x.model.def.isObject).model.def.name);
		}
	
		[Fact]
		public void AFactoryProducesABrickButNoPlankWithoutWood()
		{
			Build("STORE_GROUP_PRODUCTION", "BUILDING_FACTORY");
			// The info balloon's produce section opens its panel, a row for each product.
			GameUI.Instance.ShowProducePanel();
			UnityEngine.Engine.RunFrames(30);
			Func<string, ProductTab> row = item => UnityEngine.Object.FindObjectsOfType(typeof(ProductTab)).Cast<ProductTab>()
				.Single(x => ((ViewModels.PanelItemViewModel)x.GetComponent<Binders.BindingContext>().viewModel).itemName == item);
			// The plank needs wood, which a new city lacks.
			row("ITEM_PLANK").gameObject.SendMessage("OnProduct", null);
			UnityEngine.Engine.RunFrames(30);
			Assert.True(Views.PanelManager.Instance.GetPanel("InsufficientPanel").gameObject.activeInHierarchy, "no shortage shown");
			Press("InsufficientPanel", "OnBack");
			row("ITEM_BRICK").gameObject.SendMessage("OnProduct", null);
			UnityEngine.Engine.RunFrames(30);
			var factory = (BuildingModel)Find("BUILDING_FACTORY").model;
			Assert.True(factory.HasProductItem(), "no production started");
			UnityEngine.Engine.realTime = true;
			UnityEngine.Engine.RunUntil(() => factory.productItem.isCompletedItem(factory, 0), 600);
			UnityEngine.Engine.realTime = false;
			// The item icon over the building sends its collect to the building.
			Find("BUILDING_FACTORY").gameObject.SendMessage("__Collect", null);
			UnityEngine.Engine.RunFrames(30);
			Assert.Equal(1, Session.current.user.items.GetCount(Def<Models.Defs.ItemDef>.Get(2)));
		}
	

		[Fact]
		public void AFactorysBarShowsTheIconOfTheItemUnderWay()
		{
			Build("STORE_GROUP_PRODUCTION", "BUILDING_FACTORY");
			GameUI.Instance.ShowProducePanel();
			UnityEngine.Engine.RunFrames(30);
			UnityEngine.Object.FindObjectsOfType(typeof(ProductTab)).Cast<ProductTab>()
				.Single(x => ((ViewModels.PanelItemViewModel)x.GetComponent<Binders.BindingContext>().viewModel).itemName == "ITEM_BRICK").gameObject.SendMessage("OnProduct", null);
			UnityEngine.Engine.RunFrames(60);
			// The brick's icon (the texture bundle ItemIcon/item_02) drawn beside the bar.
			var bar = Find("BUILDING_FACTORY").GetComponentsInChildren<Grid.BuildingBar>().Single();
			var icon = (tk2dSprite)typeof(Grid.BuildingBar).GetField("m_itemSprite", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(bar);
			Assert.NotNull(icon.GetCurrentSpriteDef());
		}

		[Fact]
		public void AFisherysBalloonStartsTheCourseItsCoinPays()
		{
			var balloon = Build("STORE_GROUP_PRODUCTION", "BUILDING_FISHERY");
			var section = balloon.GetComponentsInChildren<BuildingInfoContent>(true).Single(x => x.name == "FishingSection");
			Assert.True(section.gameObject.activeSelf, "no fishing section");
			var fishery = (BuildingModel)Find("BUILDING_FISHERY").model;
			// The second course (60 coin, a minute) of the start's 100 coin less the fishery's 20.
			section.transform.Find("fishing/OnFish#1").GetComponent<Button>().OnClick(null);
			UnityEngine.Engine.RunFrames(30);
			Assert.Equal("FISHING_2", fishery.fish.fishing.name);
			Assert.Equal(20, (long)Session.current.user.coin);
		}
	

		[Fact]
		public void AMinesSkillSetsItsFever()
		{
			Build("STORE_GROUP_PRODUCTION", "BUILDING_MINE_1");
			var mine = (BuildingModel)Find("BUILDING_MINE_1").model;
			// Its skill (FEVER_MINING) is offered once its cool time, a minute from its purchase, has run.
			UnityEngine.Engine.realTime = true;
			UnityEngine.Engine.RunUntil(() => mine.IsDisplayingActiveSkillBalloon, 2400);
			UnityEngine.Engine.realTime = false;
			Assert.True(Tap("wait 60\ntap b_BUILDING_MINE_1_156\nwait 150\ntap ACTIVESKILL_WINDOW/OnUse\n", () => Scenes.CurrentMainState() == "StaffInvokeEffectState"), "the skill was not used: " + Scenes.CurrentMainState());
			Assert.False(mine.miningModel.isExpired);
		}
	}
}
