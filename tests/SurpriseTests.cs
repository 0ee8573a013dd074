using System;
using System.Linq;
using President.Models;
using President.Models.Defs;
using President.Player;
using President.Server;
using UnityEngine;
using Xunit;

namespace President.Tests.Unit
{
	/// <summary>
	/// What a later login brings as the Player runs it: the login bonus of a player who started
	/// the day before.
	/// </summary>
	public class SurpriseTests : IDisposable
	{
		readonly StartTests m_start = new StartTests();

		public void Dispose()
		{
			m_start.Dispose();
		}

		/// <summary>
		/// Done once the panel has opened and closed again.
		/// </summary>
		static Func<bool> Closed(string panel)
		{
			var seen = false;
			return () =>
			{
				var open = Views.PanelManager.Instance != null && Views.PanelManager.Instance.HasPanel(panel);
				seen |= open;
				return seen && !open;
			};
		}

		/// <summary>
		/// A player who started yesterday logs in again: the login bonus panel shows the day's box,
		/// and its close button goes on to the login slot, whose stop closes it on a skill that the
		/// game then invokes; a staff's skill plays its cut-in over a copy of the head office and
		/// goes back to the city.
		/// </summary>
		[Fact]
		public void TheNextDaysLoginShowsTheLoginBonusWhichCloses()
		{
			var first = Def<SceneDef>.GetAll().OrderBy(x => x.id).First().id;
			Func<UserRecord> player = () => m_start.m_server.users.all.SingleOrDefault();
			// The server's threads change its users and cities while the frames run.
			Func<bool> played = () =>
			{
				lock (m_start.m_server.users) return player() != null && player().city != null && !Trees.List(player().city, "scenes").Any(x => Convert.ToInt32(x) == first);
			};
			Assert.True(StartTests.Play(StartTests.NAME, played), "first login: " + Scenes.CurrentMainState());
			lock (m_start.m_server.users)
			{
				player().firstDay = DateTime.UtcNow.Date.AddDays(-1);
			}
			Singleton<President.AssetVersionManager>.Reset();
			Engine.Reset();
			Assert.True(StartTests.Play("wait 700\ntap closeButton\nwait 200\ntap OnStop\n", Closed("LoginSlotPanel")), "login slot: " + Scenes.CurrentMainState());
			Assert.False(Views.PanelManager.Instance.HasPanel("LoginBonusPanel"));
			Assert.NotEqual("LoginSlotState", Scenes.CurrentMainState());
			// The skill's step comes (a staff's cut-in, or the drum game) and a cut-in goes back to the city.
			var stepped = false;
			Assert.True(CityJobTests.Go(string.Empty, () => (stepped |= Scenes.CurrentMainState() != "InGameState") && Scenes.CurrentMainState() != "StaffInvokeEffectState"), "the skill's step: " + Scenes.CurrentMainState());
		}

		/// <summary>
		/// A login slot whose skills have no effect for the player and the head office still stops
		/// on one of them and goes back to the city.
		/// </summary>
		[Fact]
		public void ALoginSlotWithoutASkillThatHasAnEffectStillStops()
		{
			Assert.True(StartTests.Play(StartTests.NAME, () => Scenes.CurrentMainState() == "InGameState"), "no city: " + Scenes.CurrentMainState());
			var user = Session.current.user;
			var head = user.buildings.GetHead().First();
			var none = Def<BuildingDef>.GetAll().First(x => x.activeSkill != null && !x.activeSkill.HasEffect(user, head));
			var message = new System.Collections.Generic.Dictionary<string, object> { { "message", string.Empty }, { "body", string.Empty }, { "face", string.Empty }, { "voice", string.Empty }, { "wait", 1f } };
			var slot = ObjSerializer.Deserialize<App.MainStates.LoginSlotModel>(new DeserializationRoot(new System.Collections.Generic.Dictionary<string, object> { { "skills", new System.Collections.Generic.List<object> { none.id } }, { "msg1", message }, { "msg2", message } }));
			SingletonBehaviour<App.Main>.Instance.GetCurrentState<App.Main>().Enter<App.MainStates.LoginSlotState>(s => s.Setup(slot));
			Assert.True(CityJobTests.Go("wait 200\ntap OnStop\n", Closed("LoginSlotPanel")), "login slot: " + Scenes.CurrentMainState());
			Assert.NotEqual("LoginSlotState", Scenes.CurrentMainState());
		}

		/// <summary>
		/// The park's skill, as the login slot gives it to the head office: the drum game counts the
		/// taps in its window and pays its reward that many times (one more, as it starts at one).
		/// </summary>
		[Fact]
		public void TheDrumGamePaysItsRewardForTheTaps()
		{
			Assert.True(StartTests.Play(StartTests.NAME, () => Scenes.CurrentMainState() == "InGameState" && Session.current.user.coin > 0), "no coin: " + Scenes.CurrentMainState());
			var user = Session.current.user;
			var park = Def<BuildingDef>.GetAll().First(x => x.activeSkill is Models.Skills.DrumGameActiveSkill);
			var coin = (long)user.coin;
			var head = user.buildings.GetHead().First();
			head.SetTemporaryActiveSkill(park);
			park.activeSkill.Invoke(user, head);
			var played = false;
			Assert.True(CityJobTests.Go("wait 250\ntap OnTap\nwait 5\ntap OnTap\nwait 5\ntap OnTap\n", () => (played |= Scenes.CurrentMainState() == "ActiveSkillGameState") && Scenes.CurrentMainState() == "InGameState" && (long)user.coin != coin), "the drum game: " + Scenes.CurrentMainState());
			Assert.Equal(coin + 4 * 50, (long)user.coin);
		}
	}
}
