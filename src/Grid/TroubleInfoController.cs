/*
 * Tracks the current user's buildings that have an unsupported trouble, in one set per trouble
 * kind (fire, disease and crime), plus a queue of the kinds whose trouble has ended. The
 * INITIALIZE event rebuilds both from the user's happening buildings. TROUBLE_START adds a
 * building to its sets. TROUBLE_RESCUE and TROUBLE_END remove it from every set, and END also
 * queues its happening type. Listeners subscribe to OnEvent, which fires after start, rescue and
 * end events and after Clear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President;
using President.Models;
using President.Models.Defs;

namespace President.Grid
{
	public class TroubleInfoController : UserEventHandler
	{
		/// <summary>
		/// A building is tested against all three kinds, so one matching several kinds sits in
		/// several sets.
		/// </summary>
		public Dictionary<HappeningType, HashSet<BuildingModel>> happendModels;
		/// <summary>
		/// Filled only on TROUBLE_END, and nothing in this class dequeues it.
		/// </summary>
		public Queue<HappeningType> recoverHappenings;
		public System.Action OnEvent;

		protected void Start ()
		{
			happendModels = new Dictionary<HappeningType, HashSet<BuildingModel>> {
				{ HappeningType.FIRE, new HashSet<BuildingModel>() },
				{ HappeningType.DISEASE, new HashSet<BuildingModel>() },
				{ HappeningType.CRIME, new HashSet<BuildingModel>() }
			};

			recoverHappenings = new Queue<HappeningType>();
		}

		public override void HandleEvent (UserModel.Event evt)
		{
			// ローディング終了時の処理
			if (evt.type == UserModel.EventType.INITIALIZE) {
				// Fresh sets replace those made in Start, so entries from an earlier load don't
				// carry into this one.
				happendModels = new Dictionary<HappeningType, HashSet<BuildingModel>> {
					{ HappeningType.FIRE, new HashSet<BuildingModel>() },
					{ HappeningType.DISEASE, new HashSet<BuildingModel>() },
					{ HappeningType.CRIME, new HashSet<BuildingModel>() }
				};
				recoverHappenings = new Queue<HappeningType>();

				IEnumerable<BuildingModel> happeningBuildings;	
				// In a multi session happeningBuildings is keyed by user and only the current
				// user's entries are taken; otherwise every entry is enumerated.
				if (Session.current.isMulti) {
					happeningBuildings = facade.currentUser.buildings.happeningBuildings [facade.currentUser];
				} else {
					happeningBuildings = facade.currentUser.buildings.happeningBuildings.GetAll (); // じゃまなものを列挙する
				}


				// Only happenings not yet marked supported are tracked.
				foreach (var building in happeningBuildings.Where(x => x.happening.supported == false ))
				{
					if(building.IsHappening<FireHappeningDef>()) happendModels[HappeningType.FIRE].Add(building);
					if(building.IsHappening<DiseaseHappeningDef>()) happendModels[HappeningType.DISEASE].Add(building);
					if(building.IsHappening<CrimeHappeningDef>()) happendModels[HappeningType.CRIME].Add(building);
				}

			}
			// トラブル起こったときの処理
			else if (evt.type == UserModel.EventType.TROUBLE_START) {
				var building = evt.param as BuildingModel;
				if (building == null)
					return;				
				// In a multi session, troubles on other users' buildings are ignored, so the sets
				// only ever hold the current user's buildings.
				if (Session.current.isMulti && !building.user.IsSameUser (this.facade.currentUser))
					return;

				if(building.IsHappening<FireHappeningDef>()) happendModels[HappeningType.FIRE].Add(building);
				if(building.IsHappening<DiseaseHappeningDef>()) happendModels[HappeningType.DISEASE].Add(building);
				if(building.IsHappening<CrimeHappeningDef>()) happendModels[HappeningType.CRIME].Add(building);

				if (OnEvent != null)
					OnEvent ();

			}
			
			// 解決されたり、復興した時は情報を削除する
			else if(evt.type == UserModel.EventType.TROUBLE_RESCUE || evt.type == UserModel.EventType.TROUBLE_END) {
				var building = evt.param as BuildingModel;
				if (Session.current.isMulti && building != null && !building.user.IsSameUser (this.facade.currentUser))
					return;
				// Every set is scanned because the event doesn't say which kind the building was
				// filed under.
				foreach(var pair in happendModels) {
					if(pair.Value.Contains(building)) pair.Value.Remove(building);
				}
				if(evt.type == UserModel.EventType.TROUBLE_END)
					recoverHappenings.Enqueue(building.happening.type);

				if (OnEvent != null)
					OnEvent ();
			}
			
		}

		/// <summary>
		/// Empties the per-kind sets but leaves recoverHappenings as it is.
		/// </summary>
		public void Clear() {
			foreach(var pair in happendModels) {
				pair.Value.Clear();
			}
			OnEvent.SafeInvoke ();
		}

	}
}
