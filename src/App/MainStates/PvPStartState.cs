/*
 * Plays the opening effect of a PvP match and then hands control to InGameState. Entering swaps
 * every loaded material that uses the GridSprite shader to the PvP start shader and groups owned
 * buildings by their owner. It then fills the per-team colour slots and runs the Process
 * coroutine. If the session has no instructions or the PvP shader cannot be found, it goes
 * straight to InGameState. swapMaterials records the swapped materials, so LeaveImpl can restore
 * their shader and the OnUpdateBuildingAppear handlers can push the shared pvpRate vector into
 * them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using President.Views;
using President.Grid;
using President.Models;
using President.Batchings;

using Store = President.Models.RectArea;

namespace President.App.MainStates
{
	public partial class PvPStartState : PlayingState
	{
		enum ColorType
		{
			Red,
			Green,
			Blue,
			Yellow
		}

		GridCamera gridCamera;
		
		GameObject logo;
		bool isValidGameStart;

		Dictionary<UserModel, Building> offices = new Dictionary<UserModel, Building>();
		Dictionary<UserModel, List<Building>> buildings = new Dictionary<UserModel, List<Building>>();
		List<UnityEngine.Material> swapMaterials = new List<UnityEngine.Material>();
		List<Building> appearBuilding;

		Vector4 pvpRate = Vector4.zero;

		protected override void EnterImpl()
		{
			// Use manual time.
			ManualTimeProvider timeProvider = new ManualTimeProvider(TimeProvider.time, TimeProvider.defaultProvider);
			// This is installed before either early exit, and LeaveImpl undoes it with
			// UnsetDefaultProvider.
			TimeProvider.SetDefaultProvider(timeProvider);
			
			if (Session.current.instructions == null)
			{
				Enter<InGameState>(); 
				return;
			}
			
			var shader = UnityEngine.Shader.Find("President/GridSpritePvPStart");
		
			if (!shader)
			{
				Enter<InGameState>();
				return;
			}
			
			
			foreach(var material in LayeredBatchingManager.Instance.Materials)
			{
				if(!material)
				{
					continue;
				}
				
				if(material.shader.name == "President/GridSprite")
				{
					// The rate starts at zero, so the effect begins from its first stage before
					// the shader is switched.
					material.SetVector("_PvPColorRate", Vector4.zero);
					swapMaterials.Add(material);
					material.shader = shader;
				}
			}
		
			

			foreach (var building in GridFacade.Instance.buildings)
			{

				var userModel = building.SearchOwnerUserModel();

				if (userModel == null)
					continue;

				if (building.model.def.type.isHead)
				{
					// Dictionary.Add throws if one user owns two head buildings, so each owner
					// must have at most one.
					offices.Add(userModel, building);
				}
				if (!buildings.ContainsKey(userModel))
				{
					buildings.Add(userModel, new List<Building>());
				}

				building.balloonRoot.gameObject.SetActive(false);


				buildings[userModel].Add(building);
			}

			var ui = GameUI.Instance;
			ui.Lock();

			facade.StartPvPStartEffect();

			gridCamera = GridCamera.Instance;

			int i = 0;
			foreach (var user in offices)
			{
				// Only users with a head building get a colour. The local user's slot is white and
				// everyone else gets their building colour. The slot is colorType + 1, so
				// colorType 0 fills _TeamColor1.
				Color color = user.Key != Session.current.user ? user.Key.buildingColor.color : Color.white;

				foreach (var material in swapMaterials)
				{
					if(!material)
					{
						continue;
					}
					material.SetColor("_TeamColor" + (user.Key.colorType +1).ToString(), color);
				}	
				i++;
			}

			logo =  (GameObject)Instantiate(Resources.Load("Logo/logo_pvp_start"));
			logo.transform.parent = UICamera.Instance.frontMostCamera.transform;
			logo.transform.localPosition = new Vector3(0, 0, 500);
			logo.transform.localScale = Vector3.one;
			// The logo sits 500 units in front of the front-most UI camera and stays hidden until
			// something activates it.
			logo.SetActive(false);

			// When Process ends, the finalizer calls FinishProcess, which releases the UI lock
			// taken above and leaves for InGameState.
			this.StartCoroutineWithFinalizer(Process(), e =>
			{
				FinishProcess();
			});
		}

		protected override void LeaveImpl()
		{
			// Only the materials swapped in EnterImpl are reverted, and destroyed ones are
			// skipped.
			var shader = UnityEngine.Shader.Find("President/GridSprite");
			foreach(var material in swapMaterials)
			{
				if(material) {
					material.shader = shader;
				}
			}
			
			TimeProvider.UnsetDefaultProvider();
		}

		/// <summary>
		/// Left empty so that back input is ignored while the effect plays.
		/// </summary>
		public override void OnBack()
		{

		}

		void FinishProcess()
		{
			GameUI.Instance.Unlock();
			facade.StartNormal();
			Enter<InGameState>();
		}

		/// <summary>
		/// The four handlers fill pvpRate x, y, z and w in turn. Each one pins the previous
		/// component to 1, so a stage whose last update fell short still ends fully shown. For
		/// example, OnUpdateBuildingAppear2(0.3) leaves x as it was, sets y to 1 and z to 0.3, and
		/// leaves w unchanged.
		/// </summary>
		void OnUpdateBuildingAppear0(float value)
		{
			pvpRate.x = value;
			foreach(var material in swapMaterials)
			{
				if(!material)
				{
					continue;
				}
				material.SetVector("_PvPColorRate", pvpRate);
			}
		}
		void OnUpdateBuildingAppear1(float value)
		{
			pvpRate.x = 1.0f;
			pvpRate.y = value;
			foreach(var material in swapMaterials)
			{
				if(!material)
				{
					continue;
				}
				material.SetVector("_PvPColorRate", pvpRate);
			}
		}
		void OnUpdateBuildingAppear2(float value)
		{
			pvpRate.y = 1.0f;
			pvpRate.z = value;
			foreach(var material in swapMaterials)
			{
				if(!material)
				{
					continue;
				}
				material.SetVector("_PvPColorRate", pvpRate);
			}
		}
		void OnUpdateBuildingAppear3(float value)
		{
			pvpRate.z = 1.0f;
			
			pvpRate.w = value;
			foreach(var material in swapMaterials)
			{
				if(!material)
				{
					continue;
				}
				material.SetVector("_PvPColorRate", pvpRate);
			}
		}
	}
}
