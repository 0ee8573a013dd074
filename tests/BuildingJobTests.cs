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
		/// clock) its bar's complete button completes it, and selecting it shows its balloon.
		/// </summary>
		static BuildingInfo Build(string group, string name)
		{
			var taps = StartTests.NAME + "tap BTN_BUILD\nwait 300\ntap " + group + "\nwait 100\ntap " + name + "\nwait 100\ntap 320 400\nwait 10\ntap Attept\n";
			Assert.True(StartTests.Play(taps, () => Find(name) != null), "no " + name + ": " + Scenes.CurrentMainState());
			var model = (BuildingModel)Find(name).model;
			UnityEngine.Engine.realTime = true;
			UnityEngine.Engine.RunUntil(() => model.isCompletable, 600);
			UnityEngine.Engine.realTime = false;
			UnityEngine.Engine.RunFrames(30);
			Find(name).GetComponentsInChildren<Grid.BuildingBar>(true).First(x => x.CompleteIcon != null && x.CompleteIcon.activeInHierarchy).CompleteButton.OnClick(null);
			UnityEngine.Engine.RunFrames(30);
			Assert.True(model.completed, name + " not completed");
			// As a tap on the building selects it.
			Grid.GridInput.Instance.SelectBuilding(Find(name), true);
			return (BuildingInfo)UnityEngine.Object.FindObjectsOfType(typeof(BuildingInfo)).Single(x => ((BuildingInfo)x).gameObject.activeInHierarchy && x.name.EndsWith("(Clone)"));
		}

		/// <summary>
		/// The finished building's balloon holds the section and its button opens the screen.
		/// </summary>
		static void Opens(string group, string name, string section, string state)
		{
			var balloon = Build(group, name);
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
		}

		[Fact]
		public void ACoinMakersBalloonOpensItsRemodel()
		{
			Opens("STORE_GROUP_COMMERCE", "BUILDING_SHOP", "Remodel", "BuildingRemodelState");
		}
	}
}
