using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using President.Models;
using President.Models.Defs;
using President.Player;
using UnityEngine;
using Xunit;

namespace President.Tests.Unit
{
	/// <summary>
	/// The city's buildings as a new user plays them with taps, through the Player's scenes as
	/// StartTests plays them (the server stand-in in process on a free port).
	/// </summary>
	public class CityTests : IDisposable
	{
		readonly StartTests m_start = new StartTests();

		public void Dispose()
		{
			m_start.Dispose();
		}

		/// <summary>
		/// The first tutorial scene's reward buys a house (the shop opens on the category last
		/// chosen), placed below the head office.
		/// </summary>
		const string SHOP = "tap BTN_BUILD\nwait 300\ntap STORE_GROUP_HOUSE\nwait 100\ntap BUILDING_HOUSE\nwait 100\n";
		const string HOUSE = SHOP + "tap 320 400\ntap Attept\nwait 300\n";

		static Grid.Building House()
		{
			var facade = Grid.GridFacade.Instance;
			return facade == null ? null : facade.buildings.FirstOrDefault(x => x.model.def == Def<StoreBuildingDef>.Get(2).building);
		}

		[Fact]
		public void AHouseMovedByTapsLandsAtItsNewCellAndTheServerKeepsIt()
		{
			Vector2? placed = null;
			Func<bool> moved = () =>
			{
				var house = House();
				if (house == null) return false;
				placed = placed ?? house.pos;
				lock (m_start.m_server.users)
				{
					var kept = (List<object>)m_start.m_server.users.all.Single().city["buildings"];
					return house.pos != placed && kept.OfType<Dictionary<string, object>>().Any(x => (string)x["hash"] == house.buildingModel.hash
						&& Convert.ToInt32(x["x"]) == (int)house.pos.x && Convert.ToInt32(x["y"]) == (int)house.pos.y);
				}
			};
			Assert.True(StartTests.Play(StartTests.NAME + HOUSE + "tap BtnBuildingModity\nwait 30\ntap b_BUILDING_HOUSE_81\nwait 60\ntap 200 300\nwait 30\ntap Attept\n", moved),
				"the house did not move from " + placed + ": " + (House() == null ? "none" : House().pos.ToString()));
			Assert.IsType<Grid.GridViewer>(Grid.GridFacade.Instance.GetCurrentState());
		}

		[Fact]
		public void AHouseIsBuiltOnItsTimeAfterItsCompleteButtonOffersToFinishItNow()
		{
			Func<bool> offered = () => Views.PanelManager.Instance != null && Views.PanelManager.Instance.HasPanel("ConfirmBoostBuildingPanel");
			Assert.True(StartTests.Play(StartTests.NAME + HOUSE + "tap b_BUILDING_HOUSE_81\nwait 60\ntap complete\n", offered), "no complete-now confirm: " + Scenes.CurrentMainState());
			var house = House().buildingModel;
			Assert.False(house.completed);
			Assert.True(Tap("tap CancelButton\n", () => !offered(), 10), "the confirm stays");

			// The construction bar sees its time out (the game's clock is the wall clock's) and
			// shows the complete button over the house, whose tap completes it.
			Assert.True(Tap("", () => house.isCompletable, house.needTime.TotalSeconds + 10), "not completable after " + house.needTime);
			Tap("wait 30\ntap b_BUILDING_HOUSE_81\n", () => house.completed, 20);
			Assert.True(house.completed, "not completed after " + house.needTime + ": " + Scenes.CurrentMainState());
		}

		/// <summary>
		/// Plays more taps in the game running, until done or for at most that many seconds.
		/// </summary>
		static bool Tap(string taps, Func<bool> done, double seconds)
		{
			var fingers = new Fingers(new StringReader(taps));
			fingers.Start();
			for (var clock = Stopwatch.StartNew(); !done() && clock.Elapsed.TotalSeconds < seconds; )
			{
				fingers.Apply();
				Engine.Step();
			}
			// The finger of the last tap is lifted from the screen.
			for (int i = 0; i < 2; i++)
			{
				fingers.Apply();
				Engine.Step();
			}
			return done();
		}

		[Fact]
		public void APlacementOnTheHeadOfficeIsRefusedWithAnAlert()
		{
			Func<bool> alerted = () => UnityEngine.Object.FindObjectOfType(typeof(AlertMessage)) != null;
			Assert.True(StartTests.Play(StartTests.NAME + SHOP + "tap b_BUILDING_HEAD_OFFICE_11\ntap Attept\n", alerted),
				"no alert: " + Scenes.CurrentMainState());
			var alert = (AlertMessage)UnityEngine.Object.FindObjectOfType(typeof(AlertMessage));
			Assert.False(string.IsNullOrEmpty(alert.GetComponent<TextMesh>().text));
			Assert.Null(House());
		}
	}
}
