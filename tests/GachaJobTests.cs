using System;
using System.Linq;
using President.Models.Defs;
using President.Player;
using President.Server;
using UnityEngine;
using Xunit;

namespace President.Tests.Unit
{
	/// <summary>
	/// The roulette's show after its draw, the gold roulette's gate, and what waits on a building's
	/// art, played from the Player's start as SocialJobTests plays them.
	/// </summary>
	public class GachaJobTests : IDisposable
	{
		readonly SocialJobTests m_social = new SocialJobTests();

		public void Dispose()
		{
			m_social.Dispose();
		}

		/// <summary>
		/// The roulette's draw (as in SocialJobTests), paid with the wood a farm's tap collects, plays
		/// its stage to the end; a touch then shows the result, set up with no exception, whose back
		/// button returns to the shop.
		/// </summary>
		[Fact]
		public void TheRoulettesShowEndsInItsResultAndBackInTheShop()
		{
			m_social.Relogin("Alice", record =>
			{
				RoulettePlayed(record);
				// A farm built an hour ago, whose piece of wood is ripe.
				var farm = new Models.BuildingModel(Def<BuildingDef>.Get(152).defaultParam, 13, 26, false, "farm", new Models.Users.Ref(record.id));
				farm.completed = true;
				farm.collectedAt = farm.collectedAt.AddHours(-1);
				Trees.List(record.city, "buildings").Add(BlankAnswers.Serialize(farm));
			});
			Assert.True(SocialJobTests.Taps("wait 100\ntap b_BUILDING_FARM_152\n", () => Models.Session.current.user.items.GetCount(Def<ItemDef>.Get(1)) > 0), "no wood");
			Assert.True(SocialJobTests.Taps("wait 300\ntap BTN_BUILD\nwait 300\ntap STORE_GROUP_GACHA\nwait 100\ntap OnGacha\nwait 100\ntap Ok\n",
				() => GachaManager.Instance != null && GachaManager.Instance.IsComplete()), "no show: " + Scenes.CurrentMainState());
			// The result is set up whole: no exception is logged on its way.
			var errors = new System.Collections.Generic.List<string>();
			Application.RegisterLogCallback((condition, stackTrace, type) => { if (condition.Contains("Exception")) errors.Add(condition); });
			Assert.True(SocialJobTests.Taps("wait 10\ntap 320 480\n", () => Scenes.CurrentMainState() == "GachaResultState"), "no result: " + Scenes.CurrentMainState());
			Application.RegisterLogCallback(null);
			Assert.Empty(errors);
			Assert.True(SocialJobTests.Taps("wait 100\ntap backButton\n", () => Scenes.CurrentMainState() == "ShopState"), "not back: " + Scenes.CurrentMainState());
		}

		/// <summary>
		/// A draw's result, with a piece of wood left for the next, offers the retry: its Ok draws
		/// again, and the show (its drum with the gacha's images) plays to a second result with no
		/// exception.
		/// </summary>
		[Fact]
		public void TheResultsRetryDrawsAgain()
		{
			m_social.Relogin("Alice", record =>
			{
				RoulettePlayed(record);
				Trees.List(Trees.User(record), "items").Add(new System.Collections.Generic.Dictionary<string, object> { { "itemId", 1 }, { "count", 2 } });
			});
			Assert.True(SocialJobTests.Taps("wait 300\ntap BTN_BUILD\nwait 300\ntap STORE_GROUP_GACHA\nwait 100\ntap OnGacha\nwait 100\ntap Ok\nwait 300\ntap 320 480\n",
				() => Scenes.CurrentMainState() == "GachaResultState"), "no result: " + Scenes.CurrentMainState());
			var errors = new System.Collections.Generic.List<string>();
			Application.RegisterLogCallback((condition, stackTrace, type) => { if (condition.Contains("Exception")) errors.Add(condition); });
			Assert.True(SocialJobTests.Taps("wait 100\ntap retryButton\nwait 100\ntap Ok\n",
				() => Models.Session.current.user.items.GetCount(Def<ItemDef>.Get(1)) == 0 && GachaManager.Instance.IsComplete() && Scenes.CurrentMainState() != "GachaResultState"), "no retry: " + Scenes.CurrentMainState());
			Assert.True(SocialJobTests.Taps("wait 10\ntap 320 480\n", () => Scenes.CurrentMainState() == "GachaResultState"), "no second result: " + Scenes.CurrentMainState());
			Application.RegisterLogCallback(null);
			Assert.Empty(errors);
		}

		static void RoulettePlayed(UserRecord record)
		{
			Trees.List(record.city, "scenes").RemoveAll(x => Convert.ToInt32(x) == Def<SceneDef>.GetAll().Single(d => d.name == "TUTORIAL_ROULETTE_INSTRUCTION").id);
		}

		/// <summary>
		/// The gold roulette, the gacha of the shop's event-gacha group, asks for gold a player
		/// never has: its draw stops at the gold shortage, whose OnForward shows the shop's gold packs;
		/// a pack's purchase stops at its first gate, the birthday.
		/// </summary>
		[Fact]
		public void TheGoldRoulettesDrawStopsAtItsGoldGateWhichLeadsToTheGoldPacks()
		{
			m_social.Relogin("Alice", RoulettePlayed);
			Func<ViewModels.InsufficientViewModel> shortage = () => SocialJobTests.Context("InsufficientPanel") == null ? null : (ViewModels.InsufficientViewModel)SocialJobTests.Context("InsufficientPanel").viewModel;
			Assert.True(SocialJobTests.Taps("wait 300\ntap BTN_BUILD\nwait 300\ntap STORE_GROUP_GACHAEVENT\nwait 100\ntap OnGacha\n", () => shortage() != null && shortage().gold),
				"no gold shortage: " + Scenes.CurrentMainState());
			Assert.True(SocialJobTests.Taps("wait 100\ntap OnForward\nwait 300\ntap PurchaseButton\n", () => SocialJobTests.Context("BirthDescriptionPanel") != null), "no gold pack: " + Scenes.CurrentMainState());
		}

		/// <summary>
		/// A visitor's chat: Bob visits Alice (the people ranking's pop-up, OnTravel) and types a
		/// line into the chat's input form; the room hands it back to his log.
		/// </summary>
		[Fact]
		public void AVisitorsChatLineComesBackThroughTheRoom()
		{
			var alice = m_social.NewPlayer("Alice");
			m_social.NewPlayer("Bob");
			Assert.True(SocialJobTests.Taps("tap OnPeopleRanking\nwait 300\ntap OnPlayerInfo\nwait 100\ntap OnTravel\n", () => Scenes.CurrentMainState() == "InGameState" && Models.Session.current.self.id == alice),
				"no visit: " + Scenes.CurrentMainState());
			Assert.True(SocialJobTests.Taps("wait 100\ntap Input Form\nwait 10\ntext Hello\n",
				() => Networking.FriendSocialManager.Instance.friendMessageLog.viewModel.messages.Any(x => x.massage == "Hello")), "no chat line");
		}

		/// <summary>
		/// A chat line typed with a newline is sent as Enter, with no exception on that frame.
		/// </summary>
		[Fact]
		public void AChatLineEndedByANewlineIsSentWithNoException()
		{
			var alice = m_social.NewPlayer("Alice");
			m_social.NewPlayer("Bob");
			Assert.True(SocialJobTests.Taps("tap OnPeopleRanking\nwait 300\ntap OnPlayerInfo\nwait 100\ntap OnTravel\nwait 100\ntap Input Form\nwait 10\n",
				() => Models.Session.current.self.id == alice && typeof(FriendMessageLog).GetField("m_keyboard", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Networking.FriendSocialManager.Instance.friendMessageLog) != null),
				"no keyboard: " + Scenes.CurrentMainState());
			var errors = new System.Collections.Generic.List<string>();
			Application.RegisterLogCallback((condition, stackTrace, type) => { if (condition.Contains("Exception")) errors.Add(condition); });
			UnityEngine.Input.SetKeyboard("Hello" + Environment.NewLine, false, false);
			Assert.True(SocialJobTests.Taps("wait 10\n", () => Networking.FriendSocialManager.Instance.friendMessageLog.viewModel.messages.Any(x => x.massage == "Hello")), "no chat line");
			Application.RegisterLogCallback(null);
			Assert.Empty(errors);
		}
	}
}
