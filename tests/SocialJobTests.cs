using System;
using System.IO;
using System.Linq;
using System.Reflection;
using President.Binders;
using President.Models;
using President.Player;
using President.Views;
using UnityEngine;
using Xunit;

namespace President.Tests.Unit
{
	/// <summary>
	/// The jobs that meet other players through the server, played from the Player's start as
	/// StartTests plays it; a second player is a second device (another persistent folder)
	/// against the same server.
	/// </summary>
	public class SocialJobTests : IDisposable
	{
		readonly StartTests m_start = new StartTests();
		readonly string m_devices = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "president-social-" + Guid.NewGuid().ToString("N"))).FullName;

		public void Dispose()
		{
			m_start.Dispose();
			Directory.Delete(m_devices, true);
		}

		/// <summary>
		/// Boots a new user named name on a device of its own, to the game.
		/// </summary>
		int NewPlayer(string name)
		{
			Singleton<AssetVersionManager>.Reset();
			Engine.Reset();
			Engine.persistentDataPath = Directory.CreateDirectory(Path.Combine(m_devices, name, "persistent")).FullName;
			Engine.temporaryCachePath = Directory.CreateDirectory(Path.Combine(m_devices, name, "cache")).FullName;
			var taps = StartTests.NAME.Replace("Mayor", name);
			Assert.True(StartTests.Play(taps, () => Scenes.CurrentMainState() == "InGameState" && Session.current.self.name == name), name + " took no name");
			return Session.current.self.id;
		}

		/// <summary>
		/// Plays taps on the running game until done.
		/// </summary>
		static bool Taps(string taps, Func<bool> done)
		{
			var fingers = new Fingers(new StringReader(taps));
			fingers.Start();
			var clock = System.Diagnostics.Stopwatch.StartNew();
			for (int frame = 0; (frame < 3000 || clock.Elapsed.TotalSeconds < 20) && clock.Elapsed.TotalSeconds < 60 && !done(); frame++)
			{
				fingers.Apply();
				Engine.Step();
			}
			return done();
		}

		static BindingContext Context(string panel)
		{
			return PanelManager.Instance != null && PanelManager.Instance.HasPanel(panel) ? PanelManager.Instance.GetPanel(panel).GetComponent<BindingContext>() : null;
		}

		[Fact]
		public void APlayerOfThePeopleRankingIsVisitedAndFollowed()
		{
			var alice = NewPlayer("Alice");
			NewPlayer("Bob");

			// The people ranking lists both; the first row (Alice, the older city of as many
			// people) opens her pop-up, whose travel visits her city.
			Func<BindingContext> info = () =>
			{
				var panel = PanelManager.Instance != null && PanelManager.Instance.HasPanel("PeopleRankingPanel") ? PanelManager.Instance.GetPanel("PeopleRankingPanel") : null;
				var pop = panel == null ? null : (GameObject)typeof(PeopleRankingPanel).GetField("m_info", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
				return pop == null ? null : pop.GetComponent<BindingContext>();
			};
			Assert.True(Taps("tap OnPeopleRanking\nwait 300\ntap OnPlayerInfo\n", () => info() != null && info().viewModel is ViewModels.StarCoinRankingVisitorViewModel),
				"no player's pop-up: " + Scenes.CurrentMainState() + (info() == null ? " no info" : " " + info().viewModel));
			Assert.Equal("Alice", ((ViewModels.StarCoinRankingVisitorViewModel)info().viewModel).name);
			info().Invoke("OnTravel", null);
			Assert.True(Engine.RunUntil(() => Scenes.CurrentMainState() == "InGameState" && Session.current.self.id == alice, 1200),
				"no visit: " + Scenes.CurrentMainState() + " " + Session.current.user.id + "/" + Session.current.self.id + "/" + alice);

			// The HUD's follow, while there.
			GameUI.Instance.GetComponent<BindingContext>().Invoke("OnFollow", null);
			Assert.True(Engine.RunUntil(() => GameUI.Instance.viewModel.isFollowedVisiable == true && Scenes.CurrentMainState() == "InGameState", 600), "no follow: " + Scenes.CurrentMainState());
		}

		[Fact]
		public void ATournamentsPlayEntersItsMatching()
		{
			// The battle list's first tournament (the open cup) is entered: the server answers
			// its match, which the matching keeps while it waits for the other players.
			Func<App.MainStates.MatchingState> matching = () => SingletonBehaviour<App.Main>.Instance == null ? null : SingletonBehaviour<App.Main>.Instance.GetCurrentState() as App.MainStates.MatchingState;
			Assert.True(StartTests.Play(StartTests.NAME + "tap OnBattle\nwait 300\ntap OnPlay\n", () => matching() != null && matching().match != null),
				"no match: " + Scenes.CurrentMainState());
			Assert.Equal(matching().tournament.id, matching().match.tournament.id);
			Assert.Contains(matching().match.users, x => x.id == Session.current.self.id);
		}
	}
}
