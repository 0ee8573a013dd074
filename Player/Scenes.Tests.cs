// Part of the Player: the scene "tests", which holds the in-game test runner.
using System.Collections.Generic;
using UnityEngine;

namespace President.Player
{
	public static partial class Scenes
	{
		static void BuildTests()
		{
			// The suites load the master data with DefManager.LoadFromExternalResources, which reads
			// the project's ExternalResources folder: Resources/ here.
			Engine.assetFolders["Assets/President/ExternalResources"] = Engine.resourcesPath;
			// They log in through HttpManager, which reads Main's player prefs: the scene holds Main
			// and the services as "main" does, and the runner.
			var objects = new List<GameObject>();
			objects.Add(Spawn("Main", "President.App.Main"));
			objects.AddRange(Services());
			objects.Add(Spawn("TestRunner", "President.Tests.TestRunner"));
			Activate(objects);
		}
	}
}
