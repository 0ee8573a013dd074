using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using President.Models;
using President.Models.Defs;
using President.Player;
using UnityEngine;
using Xunit;

namespace President.Tests.Unit
{
	/// <summary>
	/// The city's jobs as a new player reaches them from the start (StartTests' boot, server
	/// stand-in in this process): the placeholder data's first-level buildings cost at most the
	/// first tutorial scene's 100 coin and build in 10 seconds of the wall clock, which the game's
	/// clock follows; so these tests tap on at its pace.
	/// </summary>
	public class CityJobTests : IDisposable
	{
		/// <summary>The complete button on the bar of a building under construction.</summary>
		const string COMPLETE = "tap buildingBar(Clone)/CompleteIcon/CompleteButton\n";

		readonly StartTests m_start = new StartTests();

		public void Dispose()
		{
			m_start.Dispose();
		}

		/// <summary>Buys the first-level building from the shop's group and places it at the screen point.</summary>
		static string Build(string group, string building, string point)
		{
			return "wait 100\ntap BTN_BUILD\nwait 100\n" + (group == null ? "" : "tap " + group + "\nwait 30\n") + "tap " + building + "\nwait 100\ntap " + point + "\nwait 10\ntap Attept\nwait 10\n";
		}

		/// <summary>
		/// Plays the taps on at the pace of the wall clock until done (a minute at most).
		/// </summary>
		static bool Go(string taps, Func<bool> done)
		{
			var fingers = new Fingers(new StringReader(taps));
			fingers.Start();
			var clock = Stopwatch.StartNew();
			while (clock.Elapsed.TotalSeconds < 60 && !done())
			{
				fingers.Apply();
				Engine.Step();
				Thread.Sleep(10);
			}
			return done();
		}

		static UserModel user { get { return Session.current.user; } }

		static Grid.Building Find(int building)
		{
			return Grid.GridFacade.Instance == null ? null : Grid.GridFacade.Instance.buildings.LastOrDefault(x => x.model.def.id == building);
		}

		static bool Completable(int building)
		{
			var found = Find(building);
			return found != null && ((BuildingModel)found.model).isCompletable;
		}

		const int HOUSE = 81;

		[Fact]
		public void AHouseGivesItsPeopleTheNextLevelAndItsTutorialScene()
		{
			Assert.True(StartTests.Play(StartTests.NAME + Build(null, "BUILDING_HOUSE", "320 400"), () => Find(HOUSE) != null), "no house: " + Scenes.CurrentMainState());
			Assert.Equal(0, user.population.currentPeople);
			Assert.True(Go("", () => Completable(HOUSE)), "the house was not built in time");

			// Its complete button brings its people, and 10 people the second level.
			Assert.True(Go(COMPLETE, () => Scenes.CurrentMainState() == "LevelUpState"), "no level-up: " + Scenes.CurrentMainState());
			Assert.Equal(10, user.population.currentPeople);
			Assert.Equal(2, user.level.id);

			// Its screen closed, the scene of the second level plays.
			var scene = Def<SceneDef>.Get(2);
			Assert.Contains(scene, user.scenes.Select(x => x.Value));
			Assert.True(Go("wait 30\ntap OnRequestClose\n", () => !user.scenes.Any(x => x.Value == scene)), "the level's scene was not played: " + Scenes.CurrentMainState());
		}
	}
}
