/*
 * Builds a popup that explains why a building is not working. ShowBadStatus picks one message by a
 * fixed priority and turns on the matching button. The button handlers close the popup and go on
 * to move mode, the shop, the repair screen or the building info. Each button in the popup gets
 * this GameObject as its Receiver.
 */
namespace President.Grid {
	using System;
	using System.Linq;
	using President.Models;
	using President.Models.Defs;

	/// <summary>
	/// 建物に不具合とかが起きた使用事を知らせるためのコンポーネント。責務が危うい。
	/// </summary>
	public class BadStatusInfoController : BuildingHandler
	{
		[Serializable]
		public class Params
		{
			[UnityEngine.SerializeField] public BadStatusInfo badStatusInfo;
		}
		PrefabHolder<BadStatusInfo> m_badStatusInfoInstance;

		public void Awake()
		{
			m_badStatusInfoInstance = new PrefabHolder<BadStatusInfo>(parameters.badStatusInfoController.badStatusInfo, instance => {
				// The camera is framed at 125 units above the balloon root. The popup then follows
				// balloonRoot and is reparented under GameUI.
				instance.gameObject.GetComponent<CameraScreenEvent>().FrameIn(building.balloonRoot.position + new UnityEngine.Vector3(0f, 125f, 0f));
				instance.m_followObject = building.balloonRoot;
				instance.UpdatePosition();
				instance.transform.parent = GameUI.Instance.transform;
			});
		}

		public void ShowBadStatus()
		{
			// All three buttons start hidden, and at most one is turned back on by the branch
			// chosen below.
			m_badStatusInfoInstance.SetActive(true);
			var instance = m_badStatusInfoInstance.instance;
			instance.MoveButton.SetActive(false);
			instance.ShopButton.SetActive(false);
			instance.repairButton.SetActive(false);

			var bm = building.buildingModel;
			var happening = bm.happeningEffect;
			// Text position defaults to true; several branches that show no button switch it to
			// false.
			instance.SetTextPosition(true);
			// The first matching case wins. The order is: happening (supported, skill rescue,
			// otherwise shop), repairable, missing supply with no adjacent road, both supplies
			// missing, power only, water only, then the station checks, then a supplier with no
			// road. For example, a building without power and without a neighbouring road gets the
			// road message, not the power one.
			if (happening != null)
			{
				if (happening.supported)
				{
					// 支援中
					instance.Message.SetText(GameString.GetString(Message.Common_msg.BAD_STATUS_HAPPENING_SUPPORT_TITEL));
					instance.SetTextPosition(false);
				}
				else if(bm.hasRescueBuilding)
				{
					// スキル支援中
					instance.Message.SetText(
							string.Format(
								GameString.GetString(Message.Common_msg.BAD_STATUS_HAPPENING_SKILL_TITLE),
								bm.rescueBuildings.First().def.name
							)
						);
					instance.SetTextPosition(false);
				}
				else
				{
					// ハプニング
					instance.Message.SetText(happening.GetBadStatusString());
					instance.ShopButton.SetActive(true);
				}
			}
			else if (bm.IsRepairable())
			{
				instance.Message.SetText(GameString.GetString(Message.Common_msg.BAD_STATUS_REPAIR_TITLE));
				instance.repairButton.SetActive(true);
			}
			else if (((bm.RequireElectricity() && !bm.powerSupplied) || (bm.RequireWater() && !bm.waterSupplied)) && (!bm.neighboringRoads.Any()))
			{
				// The message depends on whether Session.current.user can move the building, while
				// the button's visibility is checked against facade.currentUser.
				if (bm.IsMoveable(Session.current.user))
				{
					instance.Message.SetText(GameString.GetString(Message.Common_msg.BUILDING_NOTICE_ROADS));
					instance.MoveButton.SetActive(bm.IsMoveable(this.facade.currentUser));
				}
				else
				{
					instance.Message.SetText(GameString.GetString(Message.Common_msg.BUILDING_NOTICE_ROADS_NOT_MOVABLE));
					instance.SetTextPosition(false);
				}
			}
			else if (bm.RequireElectricity() && !bm.powerSupplied && bm.RequireWater() && !bm.waterSupplied)
			{
				instance.Message.SetText(GameString.GetString(Message.Common_msg.BUILDING_NOTICE_POWAR_AND_WATER));
				instance.ShopButton.SetActive(true);
			}
			else if (bm.RequireElectricity() && !bm.powerSupplied)
			{
				instance.Message.SetText(GameString.GetString(Message.Common_msg.BUILDING_NOTICE_POWER));
				instance.ShopButton.SetActive(true);
			}
			else if (bm.RequireWater() && !bm.waterSupplied)
			{
				instance.Message.SetText(GameString.GetString(Message.Common_msg.BUILDING_NOTICE_WATER));
				instance.ShopButton.SetActive(true);
			}
			else if (bm.def.isStation && !bm.parent.rails.IsConnectedRailwayDepot(bm))
			{
				// The messages for this branch and the two station branches after it are
				// hard-coded strings rather than GameString lookups.
				instance.Message.SetText("\n\n線路が<color=brown>車庫</color>に\nつながっていません!");
				instance.ShopButton.SetActive(false);
			}
			else if (bm.def.isStation && bm.parent.rails.IsConnectedRailwayDepot(bm) && bm.GetArea().Any(x => !(this.facade.currentUser.buildings.buildableArea.Contains(x))))
			{
				// The station reaches a depot, but some of its tiles lie outside the current
				// user's buildable area.
				instance.Message.SetText("\n\nエリア拡張すると\n開発できるようになります");
				instance.ShopButton.SetActive(false);
			}
			else if (bm.def.isStation && bm.parent.rails.GetConnectedStations(bm).Count() < 2)
			{
				// This branch is reached when fewer than two stations are connected by rail.
				instance.Message.SetText("\n\n線路が<color=brown>他の駅</color>に\nつながっていません!");
				instance.ShopButton.SetActive(false);
			}
			else if (bm.electricity > 0 || bm.water > 0)
			{
				// Buildings that provide electricity or water are flagged only when they lack both
				// a neighbouring road and a bridge connection.
				if (!bm.neighboringRoads.Any() && !bm.isConnectedToRoadViaBridge)
				{
					if (bm.IsMoveable(Session.current.user))
					{
						instance.Message.SetText(GameString.GetString(Message.Common_msg.BUILDING_NOTICE_ROADS));
						instance.MoveButton.SetActive(bm.IsMoveable(this.facade.currentUser));
					}
					else
					{
						instance.Message.SetText(GameString.GetString(Message.Common_msg.BUILDING_NOTICE_ROADS_NOT_MOVABLE));
					}
				}
			}

			// The OnBadStatus methods below are the public handlers on this GameObject.
			foreach (var button in instance.GetComponentsInChildren<Button>())
			{
				button.Receiver = gameObject;
			}
		}

		public void CloseBadStatus()
		{
			m_badStatusInfoInstance.SetActive(false);
		}

		public void OnBadStatusClose()
		{
			this.CloseBadStatus();
		}

		public void OnBadStatusMove()
		{
			this.CloseBadStatus();
			this.facade.StartSimpleMove(this.building, false);
		}

		public void OnBadStatusShop()
		{
			this.CloseBadStatus();
			System.Action<App.MainStates.ShopState> setupAction = null;

			// The shop setup uses the happening's first rescuer if there is one; otherwise store
			// category group 6 when power is missing, or 7 when water is missing.
			var happening = this.building.buildingModel.happeningEffect;
			if (happening != null)
			{
				// ハプニングに応じたお店を表示する
				setupAction = (p) =>
				{
					p.Setup(happening.GetRescuers().First());
				};
			}
            else if (!building.buildingModel.powerSupplied)
			{
				setupAction = (p) =>
				{
					p.Setup(Def<StoreCategoryGroupDef>.Get(6));
				};
			}
            else if (!building.buildingModel.waterSupplied)
			{
				setupAction = (p) =>
				{
					p.Setup(Def<StoreCategoryGroupDef>.Get(7));
				};
			}

			// The shop state is entered even when no case matched and setupAction is still null.
			SingletonBehaviour<App.Main>.Instance.State<App.Main>().Enter<App.MainStates.ShopState>(setupAction);
		}

		public void OnBadStatusRepair()
		{
			this.CloseBadStatus();
			GameUI.Instance.ShowRepair(building.buildingModel);
		}

        /// <summary>
        /// 詳細情報表示
        /// </summary>
        public void OnBadStatusInfo()
        {
            this.CloseBadStatus();

            GameUI.Instance.ShowBuildingInfo(building.buildingModel.def, building.buildingModel);
        }

		protected override void OnReleaseImpl()
		{
			m_badStatusInfoInstance.SafeSetActive(false);
		}
	}
}
