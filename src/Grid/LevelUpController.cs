/*
 * Handles user events. On a level-up it starts an asset download for the new level's definition,
 * then stores that level's id in the saved player preferences. Every event is logged, and any
 * other event is ignored.
 */
using System;
using UnityEngine;

using President;
using President.App;
using President.Assets;
using President.Networking;
using President.Models;
using President.Models.Defs;

namespace President.Grid
{	
	[Obsolete ("Please use LevelController.")]
	public class LevelUpController : UserEventHandler
	{
		public GameObject LevelUpPref;

		public override void HandleEvent(UserModel.Event evt)
		{
			Debug.Log ("HandleEvent00");

			if (evt.type == UserModel.EventType.LEVEL_UP) {
				var levelDef = evt.param as LevelDef;

				AssetPreDownloader.Download(levelDef, true);

				SingletonBehaviour<Main>.Instance.playerPrefsModel.Level = levelDef.id;
				SingletonBehaviour<Main>.Instance.playerPrefsModel.Save();
			}
		}
	}	
}	
