// Part of the Player: the scene "tests", which holds the in-game test runner.
using System.Collections.Generic;
using UnityEngine;

namespace President.Player
{
	public static partial class Scenes
	{
		/// <summary>
		/// The runner and the services its suites find through Instance (ActionSender,
		/// MultiPlayManager, the networking), as "main" holds them. The suites load and unload the
		/// master data themselves and the runner takes the log's exceptions, so Main is there but
		/// disabled: the requests read the device's player prefs from it (Api, HttpManager), and
		/// it does not boot (its Start would reload the tables under the suites and take the log).
		/// </summary>
		static void BuildTests()
		{
			// The suites load the master data with DefManager.LoadFromExternalResources, which reads
			// the project's ExternalResources folder: Resources/ here.
			Engine.assetFolders["Assets/President/ExternalResources"] = Engine.resourcesPath;
			var objects = new List<GameObject>();
			var main = Spawn("Main", "President.App.Main");
			var component = (Behaviour)main.GetComponent(FindType("President.App.Main", true));
			component.enabled = false;
			component.GetType().GetField("playerPrefsModel").SetValue(component, FindType("President.Models.PlayerPrefsModel", true).GetMethod("Load").Invoke(null, null));
			objects.Add(main);
			objects.AddRange(Services());
			objects.Add(Spawn("TestRunner", "President.Tests.TestRunner"));
			Activate(objects);
		}
	}
}
