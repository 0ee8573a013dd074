// Part of the stand-in for the game's server.
using System;
using System.Collections.Generic;
using System.Linq;
using President.App;
using President.Models;
using President.Models.Defs;
using President.Models.Skills;

namespace President.Server
{
	/// <summary>
	/// The cities of the players, kept as the plain tree of the login answer (a SingleLoginModel
	/// as ObjSerializer writes it), built and changed with the project's own model classes and
	/// master data.
	/// A new player starts at the first level, in one area of the first area kind, with its head
	/// office and the obstacles of its land, no coin and no gold. Of the actions a client sends, the ones
	/// that change what the login answer shows are applied: buildings built (coin is the client's
	/// to check; gold must be in the player's hands on the server and is taken), moved and
	/// removed. Productions started are kept until the player collects them; once one has ended,
	/// its results (the product's item and count) go to the player as a Product_upgrade action;
	/// a production under way is shown on its building with its results until it is collected, and
	/// a production's, level-up's or rank-up's items and points are taken. Remodels delivered,
	/// developed and completed are kept in the login's remodels. A building completed, on its time
	/// or by speed tickets, keeps that time as its coin's start too (completedAt, collectedAt), a
	/// coin collected its time (collectedAt), a skill used the time of its use (activeSkillInvokeAt)
	/// and what it leaves: the coin maker's boost among the building's abilities until its
	/// Ability_buildingComplete, the mine's fever in minings, and the level the water tower's skill
	/// gives. An area released is
	/// kept at its first size for its points, a trouble struck burns on in the login's happenings
	/// until it is completed or fails, and an item whose count reaches 0 leaves the player's items,
	/// as the client drops it. The others are accepted and counted.
	/// </summary>
	public class Cities
	{
		/// <summary>
		/// Loads the master data with the project's loader (DefManager), unless it is loaded.
		/// </summary>
		public void LoadMasterData()
		{
			if (Def<LevelDef>.GetAll().Any())
			{
				return;
			}
			try
			{
				// LoadFromExternalResources reads the tables from the project's ExternalResources
				// folder, which is Resources/ here.
				UnityEngine.Engine.assetFolders["Assets/President/ExternalResources"] = UnityEngine.Engine.resourcesPath;
				DefManager.LoadFromExternalResources();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("game server stand-in: master data not loaded: " + e.Message);
			}
		}

		/// <summary>
		/// The login model of a new player: a user at the first level with no coin and no gold,
		/// owning one area of the first area kind at its initial size, its head office in the
		/// middle of it and its obstacles; every other member blank.
		/// </summary>
		public Dictionary<string, object> NewCity(UserRecord record)
		{
			var login = (SingleLoginModel)BlankAnswers.Create(typeof(SingleLoginModel), 0);

			var areaDef = Def<AreaDef>.GetAll().First();
			var area = new AreaModel(areaDef, new UserModel(record.id, null));
			area.range = areaDef.initialSize;
			var user = new UserModel(record.id, area.hash);
			BlankAnswers.Fill(user, 0);
			// The profile shows the player's visitor: the first passport, not yet chosen.
			Set(user, "passport", new PassportModel());
			var areas = new Areas();
			areas.Add(area);

			Set(login, "user", user);
			Set(login, "areas", areas);
			Set(login, "buildings", new Buildings());

			var city = (Dictionary<string, object>)BlankAnswers.Serialize(login);
			((List<object>)city["buildings"]).Add(HeadOffice(record, area));
			((List<object>)city["buildings"]).AddRange(Obstacles(area));
			var userTree = (Dictionary<string, object>)city["user"];
			userTree["name"] = "Player" + record.id;
			// The storages' sizes a new player starts with, as the operator sets them.
			if (Settings.all.ContainsKey("storageCapacity"))
			{
				userTree["capacity"] = new Dictionary<string, object>((Dictionary<string, object>)Settings.all["storageCapacity"]);
			}
			// A new player starts in the lowest rating, and is found by its invite code.
			((Dictionary<string, object>)userTree["rating"])["id"] = Def<RatingDef>.GetAll().OrderBy(x => x.id).Select(x => (object)x.id).FirstOrDefault();
			((Dictionary<string, object>)city["setting"])["inviteCode"] = Friends.InviteCode(record);
			city["totalPlayDayCount"] = 1;
			// A new player has every scene still to play, and every mission.
			city["scenes"] = Def<SceneDef>.GetAll().Select(x => (object)x.id).ToList();
			city["missions"] = Presents.Missions(record);
			return city;
		}

		/// <summary>
		/// Every city has its head office (the camera centres on it): built, in the middle of the
		/// area.
		/// </summary>
		private static object HeadOffice(UserRecord record, AreaModel area)
		{
			var headDef = Def<BuildingDef>.GetAll().First(x => x.type.isHead);
			var x = area.range.x + (area.range.width - (int)headDef.shape.x) / 2;
			var y = area.range.y + (area.range.height - (int)headDef.shape.y) / 2;
			var head = new BuildingModel(headDef.defaultParam, x, y, false, null, new Users.Ref(record.id));
			head.completed = true;
			return BlankAnswers.Serialize(head);
		}

		/// <summary>
		/// The obstacles of a new area's land (BlankBuildingModel, type OBJECT, its "id" the one the
		/// release actions send): the master data's kinds of object building that are removed for
		/// coin or items, in turn, one in the middle of each side of the land (top, right, bottom,
		/// left).
		/// </summary>
		private static IEnumerable<object> Obstacles(AreaModel area)
		{
			var kinds = Def<BuildingDef>.GetAll().Where(x => x.isObject && x.isReleasable).OrderBy(x => x.id).ToList();
			for (var i = 0; kinds.Count > 0 && i < 4; i++)
			{
				var def = kinds[i % kinds.Count];
				var x = area.range.x + (i == 0 || i == 2 ? (area.range.width - (int)def.shape.x) / 2 : i == 1 ? area.range.width - (int)def.shape.x : 0);
				var y = area.range.y + (i == 1 || i == 3 ? (area.range.height - (int)def.shape.y) / 2 : i == 2 ? area.range.height - (int)def.shape.y : 0);
				var tree = (Dictionary<string, object>)BlankAnswers.Serialize(new BuildingModel(def.defaultParam, x, y, false, null, new Users.Ref(0)));
				tree["type"] = BuildingType.OBJECT.ToString();
				tree["id"] = i + 1;
				tree.Remove("userId");
				yield return tree;
			}
		}

		/// <summary>
		/// Takes the player to their area of the kind areaId: the area left is kept aside with its
		/// buildings, and the one entered shown (the login holds the area the player is in). An
		/// area of a kind the player has none of is opened when the kind is open and the player's
		/// points reach its price, at its initial size with a head office; one opened through a
		/// building (buildingHash, a gate's) is that building's inner area. False when the move
		/// cannot be made.
		/// </summary>
		public bool MoveArea(UserRecord record, int areaId, string buildingHash)
		{
			var def = Def<AreaDef>.SafeGet(areaId);
			var user = User(record);
			var current = Convert.ToInt32(user["areaId"]);
			KeyValuePair<Dictionary<string, object>, List<object>> target;
			var kept = record.otherAreas.TryGetValue(areaId, out target);
			if (def == null || areaId == current || !kept && (!def.IsOpened() || Convert.ToInt64(user["point"]) < def.point))
			{
				return false;
			}
			if (!kept)
			{
				target = NewArea(record, def, buildingHash);
			}
			record.otherAreas[current] = new KeyValuePair<Dictionary<string, object>, List<object>>((Dictionary<string, object>)Trees.List(record.city, "areas")[0], Buildings(record));
			record.otherAreas.Remove(areaId);
			record.city["areas"] = new List<object> { target.Key };
			record.city["buildings"] = target.Value;
			user["areaId"] = areaId;
			user["currentArea"] = target.Key["hash"];
			return true;
		}

		/// <summary>
		/// An area of the kind def at its initial size with a head office, and its buildings; one
		/// opened through a building (buildingHash) is that building's inner area.
		/// </summary>
		private static KeyValuePair<Dictionary<string, object>, List<object>> NewArea(UserRecord record, AreaDef def, string buildingHash)
		{
			var area = new AreaModel(def, new UserModel(record.id, null));
			area.range = def.initialSize;
			var tree = (Dictionary<string, object>)BlankAnswers.Serialize(area);
			if (!string.IsNullOrEmpty(buildingHash))
			{
				tree["buildingHash"] = buildingHash;
			}
			return new KeyValuePair<Dictionary<string, object>, List<object>>(tree, new List<object> { HeadOffice(record, area) });
		}

		/// <summary>
		/// An area released (AreaReleaseAction): the player holds it from now on, as a new area
		/// (one released through a building, that building's inner area), for the points its kind
		/// costs, when the kind is open, the player has none of it and holds the points.
		/// </summary>
		private static void Release(UserRecord record, Dictionary<string, object> action)
		{
			var def = Def<AreaDef>.SafeGet(Convert.ToInt32(action["areaId"]));
			var user = User(record);
			if (def == null || !def.IsOpened() || Convert.ToInt32(user["areaId"]) == def.id || record.otherAreas.ContainsKey(def.id) || Convert.ToInt64(user["point"]) < def.point)
			{
				return;
			}
			user["point"] = Convert.ToInt64(user["point"]) - def.point;
			record.otherAreas[def.id] = NewArea(record, def, action.ContainsKey("buildingHash") ? action["buildingHash"] as string : null);
		}

		/// <summary>
		/// Sets the member of obj serialized under key.
		/// </summary>
		private static void Set(object obj, string key, object value)
		{
			var field = BlankAnswers.SerializedFields(obj.GetType())
				.First(f => ((SerializableFieldAttribute)f.GetCustomAttributes(typeof(SerializableFieldAttribute), true)[0]).fieldName == key);
			field.SetValue(obj, value);
		}

		/// <summary>
		/// The login answer: the kept city, every area the player holds (the buildings are those of
		/// the area they are in, each with its productions and their results, sent so), and for a
		/// user just made the key ("uh").
		/// </summary>
		public object LoginAnswer(UserRecord record, bool created)
		{
			var answer = new Dictionary<string, object>(record.city);
			answer["areas"] = Trees.List(record.city, "areas").Concat(record.otherAreas.Values.Select(x => (object)x.Key)).ToList();
			answer["buildings"] = Buildings(record).Select(x => Productions(record, (Dictionary<string, object>)x)).ToList();
			// The chips a player may bet in the casino (bet PvP) are their own coin.
			var user = new Dictionary<string, object>(User(record));
			user["chip"] = user["coin"];
			answer["user"] = user;
			if (created)
			{
				answer["uh"] = record.key;
			}
			return answer;
		}

		/// <summary>
		/// The building's tree with its queue of products (its ProductItemModel: the first one's
		/// start, each one's results), when it has one.
		/// </summary>
		private static object Productions(UserRecord record, Dictionary<string, object> building)
		{
			var queue = record.productions.Where(x => x.hash == (building["hash"] as string)).ToList();
			if (queue.Count == 0)
			{
				return building;
			}
			var productItem = new ProductItemModel();
			productItem.SetProducts(queue.Select(Results).ToList());
			productItem.SetStartedAt(queue[0].finishAt - (TimeSpan)Def<BuildingProductItemDef>.Get(queue[0].productItemId).time);
			return new Dictionary<string, object>(building) { { "productItem", BlankAnswers.Serialize(productItem) } };
		}

		public int Gold(UserRecord record)
		{
			return Convert.ToInt32(User(record)["gold"]);
		}

		private static Dictionary<string, object> User(UserRecord record)
		{
			return (Dictionary<string, object>)record.city["user"];
		}

		private static List<object> Buildings(UserRecord record)
		{
			return (List<object>)record.city["buildings"];
		}

		/// <summary>
		/// The sent actions pay more gold (their "gold") than the player holds.
		/// </summary>
		public bool PaysLackingGold(UserRecord record, object data)
		{
			var list = data as Dictionary<string, object>;
			object actions;
			if (list == null || !list.TryGetValue("actions", out actions) || !(actions is List<object>))
			{
				return false;
			}
			return Flatten((List<object>)actions).OfType<Dictionary<string, object>>().Sum(x => x.ContainsKey("gold") ? Convert.ToInt32(x["gold"]) : 0) > Gold(record);
		}

		/// <summary>
		/// Applies the actions of a sent ActionListModel (plain tree) to the player's city; what
		/// the server gives for them goes to the present box.
		/// </summary>
		public void Apply(UserRecord record, object data, Presents presents)
		{
			var list = data as Dictionary<string, object>;
			object actions;
			if (list == null || !list.TryGetValue("actions", out actions) || !(actions is List<object>))
			{
				return;
			}
			object status;
			if (list.TryGetValue("status", out status) && status is Dictionary<string, object>)
			{
				// The coin the player reports having, and the people of the area they are in.
				var reported = (Dictionary<string, object>)status;
				User(record)["coin"] = reported["coin"];
				var area = Trees.List(record.city, "areas").OfType<Dictionary<string, object>>().FirstOrDefault(x => Convert.ToInt32(x["areaId"]) == Convert.ToInt32(reported["areaId"]));
				if (area != null && Convert.ToInt32(reported["ownerUserId"]) == record.id)
				{
					area["people"] = reported["people"];
				}
			}
			foreach (var item in Flatten((List<object>)actions))
			{
				var action = item as Dictionary<string, object>;
				if (action == null)
				{
					continue;
				}
				record.actionCount++;
				// A skill used (its building the action's "hash") is offered again once its cool time
				// from the time of the action has run.
				if (Convert.ToString(action["action"]).StartsWith("BuildingSkill_"))
				{
					var skillBuilding = Find(record, action["hash"] as string);
					if (skillBuilding != null)
					{
						skillBuilding["activeSkillInvokeAt"] = action["time"];
					}
				}
				switch (action["action"] as string)
				{
					case "Building_create":
						Build(record, action, 0);
						break;
					case "Building_createWithGold":
						Build(record, action, Convert.ToInt32(action["gold"]));
						break;
					case "Building_complete":
					{
						// The building's construction is over, and its coin cycle starts (as the client's
						// Complete starts it), from the time of the action.
						var building = Find(record, action["hash"] as string);
						if (building != null)
						{
							building["completedAt"] = action["time"];
							building["collectedAt"] = action["time"];
						}
						break;
					}
					case "Building_completeLevelUp":
					case "BuildingSkill_immediatelyCompleteBuilding":
					{
						// The building's level-up is over (the water tower's skill ranks the building it
						// names, its secondaryHash, up at once): it stands at the next level of the master data.
						var building = Find(record, action[(action["action"] as string) == "Building_completeLevelUp" ? "hash" : "secondaryHash"] as string);
						if (building != null && Def<BuildingParameterDef>.GetAll().Any(p => p.building.id == Convert.ToInt32(building["buildingId"]) && p.level == Convert.ToInt32(building["level"]) + 1))
						{
							building["level"] = Convert.ToInt32(building["level"]) + 1;
							building.Remove("promotion");
						}
						break;
					}
					case "Building_createLevelUp":
					case "Building_createPromote":
						StartPromotion(record, action);
						break;
					case "Building_completePromote":
						CompletePromotion(record, action);
						break;
					case "BuildingRemodel_delivery":
					case "BuildingRemodel_developStart":
					case "BuildingRemodel_developComplete":
						Remodel(record, action);
						break;
					case "Building_update":
						Move(record, action);
						break;
					case "Building_delete":
					case "Building_deleteWithCoin":
						Remove(record, action["hash"] as string);
						break;
					case "BuildingObject_releaseObject":
					case "BuildingObject_releaseObjectWithCoin":
					{
						// An obstacle cleared: gone from the land, its removal's items the player's.
						var obstacle = Buildings(record).OfType<Dictionary<string, object>>().FirstOrDefault(x => (x["type"] as string) == BuildingType.OBJECT.ToString() && Convert.ToInt32(x["id"]) == Convert.ToInt32(action["areaBuildingObjectId"]));
						if (obstacle != null)
						{
							Buildings(record).Remove(obstacle);
							Reward(record, BuildingDeleteRewardDef.GetBuilding(Def<BuildingDef>.Get(Convert.ToInt32(obstacle["buildingId"]))).Select(x => x.reward).ToList());
						}
						break;
					}
					case "Product_create":
						Produce(record, action, 0);
						break;
					case "Product_createWithGold":
						Produce(record, action, Convert.ToInt32(action["gold"]));
						break;
					case "Product_collect":
						Collect(record, action);
						break;
					case "Building_collectItem":
					case "Building_collectItemOffline":
					case "Tutorial_collectItem":
					{
						// The items the building yields by itself (its master data's), as many as the client collected.
						var building = Find(record, action["hash"] as string);
						if (building != null && Def<BuildingGenerateItemDef>.GetAll().Any(g => g.building.building.id == Convert.ToInt32(building["buildingId"]) && g.building.level == Convert.ToInt32(building["level"]) && g.item.id == Convert.ToInt32(action["itemId"])))
						{
							Hold(record, Convert.ToInt32(action["itemId"]), Math.Max(0, Convert.ToInt32(action["count"])));
							building["collectedAt"] = action["collectedAt"];
						}
						break;
					}
					case "User_levelup":
						LevelUp(record, Convert.ToInt32(action["levelId"]), presents);
						break;
					case "Social_recvBoost":
					{
						// A visitor's help: the building's work started an hour earlier.
						var building = Find(record, action["hash"] as string);
						if (building != null && Convert.ToInt64(building["completedAt"]) <= Convert.ToInt64(ObjSerializer.Serialize(DateTimeUtil.NotStarted)))
						{
							building["buildStartedAt"] = Convert.ToInt64(building["buildStartedAt"]) - 3600;
						}
						break;
					}
					case "Mission_start":
					{
						var mission = Mission(record, action);
						if (mission != null)
						{
							mission["startedAt"] = action["time"];
						}
						break;
					}
					case "Mission_complete":
					{
						var mission = Mission(record, action);
						if (mission != null)
						{
							record.missionsCleared.Add(Convert.ToInt32(mission["missionId"]));
							Trees.List(record.city, "missions").Remove(mission);
							Reward(record, Def<MissionDef>.Get(Convert.ToInt32(mission["missionId"])).rewards);
						}
						break;
					}
					case "Happening_create":
					case "Happening_cancel":
					case "Happening_prevention":
					case "Happening_movableCreate":
					{
						// The reserved trouble has been taken; one struck burns on its building (the
						// login's happenings) until it is completed or fails.
						var reserved = Trees.List(record.city, "reservedHappenings");
						var reserve = reserved.OfType<Dictionary<string, object>>().FirstOrDefault(x => Convert.ToInt32(x["userHappeningId"]) == Convert.ToInt32(action["userHappeningId"]));
						if (reserve != null && (action["action"] as string) == "Happening_create" && Find(record, action["hash"] as string) != null)
						{
							Trees.List(record.city, "happenings").Add(Strike(reserve, action));
						}
						reserved.Remove(reserve);
						break;
					}
					case "Happening_complete":
					case "Happening_failed":
						Trees.List(record.city, "happenings").RemoveAll(x => Convert.ToInt32(((Dictionary<string, object>)x)["userHappeningId"]) == Convert.ToInt32(action["userHappeningId"]));
						break;
					case "StorageBuilding_add":
					{
						// The building goes into storage.
						var building = Find(record, action["hash"] as string);
						if (building != null)
						{
							Remove(record, building["hash"] as string);
							Store(record, Convert.ToInt32(building["buildingId"]), Convert.ToInt32(building["level"]), 1);
						}
						break;
					}
					case "StorageBuilding_remove":
					{
						// A stored building is placed in the city.
						var param = Def<BuildingParameterDef>.GetAll().FirstOrDefault(p => p.building.id == Convert.ToInt32(action["buildingId"]) && p.level == Convert.ToInt32(action["level"]));
						if (param != null && Store(record, param.building.id, param.level, -1))
						{
							var placed = new BuildingModel(param, Convert.ToInt32(action["x"]), Convert.ToInt32(action["y"]), Convert.ToBoolean(action["rotation"]), action["hash"] as string, new Users.Ref(record.id));
							placed.completed = true;
							Buildings(record).Add(BlankAnswers.Serialize(placed));
						}
						break;
					}
					case "Building_fasterCompleteWithTicket":
					{
						// The speed tickets used are the player's no more; the construction started
						// their time earlier (fastedStartedAt), and is over (its coin cycle starting) from the
						// time of the action once that start leaves none of its master data's time to run.
						foreach (var used in Trees.List(action, "items").OfType<Dictionary<string, object>>())
						{
							Hold(record, Convert.ToInt32(used["itemId"]), -Convert.ToInt32(used["count"]));
						}
						var building = Find(record, action["hash"] as string);
						var param = building == null ? null : Def<BuildingParameterDef>.GetAll().FirstOrDefault(p => p.building.id == Convert.ToInt32(building["buildingId"]) && p.level == Convert.ToInt32(building["level"]));
						if (param != null && Convert.ToInt64(action["fastedStartedAt"]) + (long)((TimeSpan)param.needTime).TotalSeconds <= Convert.ToInt64(action["time"]))
						{
							building["completedAt"] = action["time"];
							building["collectedAt"] = action["time"];
						}
						else if (param != null)
						{
							building["buildStartedAt"] = action["fastedStartedAt"];
						}
						break;
					}
					case "StorageBuilding_convert":
					{
						// Stored buildings converted into their master data's convert items.
						var param = Def<BuildingParameterDef>.GetAll().FirstOrDefault(p => p.building.id == Convert.ToInt32(action["buildingId"]) && p.level == Convert.ToInt32(action["level"]));
						var count = Convert.ToInt32(action["count"]);
						if (param != null && count > 0 && Store(record, param.building.id, param.level, -count))
						{
							foreach (var reward in ((President.Models.Defs.Internals.IBuildingParameter)param).convertItems.OfType<ItemReward>())
							{
								Hold(record, reward.item.id, reward.value * count);
							}
						}
						break;
					}
					case "Area_extend":
						Extend(record, action);
						break;
					case "Area_release":
						Release(record, action);
						break;
					case "User_buyItem":
					{
						// An item bought in the shop; its coin comes off in the status reported.
						var bought = (Dictionary<string, object>)action["item"];
						Hold(record, Convert.ToInt32(bought["itemId"]), Convert.ToInt32(bought["count"]));
						break;
					}
					case "User_sellItem":
						// An item sold from the storage; its coin comes in the status reported.
						Hold(record, Convert.ToInt32(action["itemId"]), -Convert.ToInt32(action["sellCount"]));
						break;
					case "Building_setTrain":
						SetTrain(record, action["hash"] as string, Convert.ToInt32(action["train"]));
						break;
					case "Building_collect":
					{
						// The building's coin collected: its next cycle runs from the time of the action.
						var building = Find(record, action["hash"] as string);
						if (building != null)
						{
							building["collectedAt"] = action["time"];
						}
						break;
					}
					case "BuildingSkill_increaseCoin":
						BoostCoin(record, action);
						break;
					case "BuildingSkill_miningFever":
						Fever(record, action);
						break;
					case "Ability_buildingComplete":
					{
						// A building's ability has ended: it is gone from the building.
						var building = Find(record, action["building"] as string);
						if (building != null)
						{
							Trees.List(building, "abilities").RemoveAll(x => (((Dictionary<string, object>)x)["hash"] as string) == (action["hash"] as string));
						}
						break;
					}
					case "BuildingSkill_gameGetReward":
					case "BuildingSkill_chooseGetReward":
						// The skill's reward, which the client pays itself once the skill's show ends,
						// after this status was taken.
						Pay(record, new List<Reward> { ObjSerializer.Deserialize<Reward>(new DeserializationRoot(action["item"])) });
						break;
					case "Scene_complete":
						((List<object>)record.city["scenes"]).RemoveAll(x => Convert.ToInt32(x) == Convert.ToInt32(action["sceneId"]));
						break;
				}
			}
		}

		/// <summary>
		/// A level-up or rank-up under way from the time of the action, as the login's building
		/// carries it (its BuildingPromotionModel): a rank-up with its master data's row, its
		/// rotation and the buildings it uses up.
		/// </summary>
		private static void StartPromotion(UserRecord record, Dictionary<string, object> action)
		{
			var building = Find(record, action["hash"] as string);
			var levelUp = (action["action"] as string) == "Building_createLevelUp";
			if (building == null || (levelUp ? !Def<BuildingParameterDef>.GetAll().Any(p => p.building.id == Convert.ToInt32(building["buildingId"]) && p.level == Convert.ToInt32(building["level"]) + 1)
				: Def<BuildingPromotionDef>.SafeGet(Convert.ToInt32(action["buildingPromotionId"])) == null))
			{
				return;
			}
			var promotion = new Dictionary<string, object> { { "type", (levelUp ? BuildingPromotionModel.Type.LEVEL_UP : BuildingPromotionModel.Type.PROMOTION).ToString() }, { "startedAt", action["time"] } };
			if (!levelUp)
			{
				promotion["promotionId"] = action["buildingPromotionId"];
				promotion["rotation"] = action["rotation"];
				promotion["buildings"] = action["buildings"];
			}
			building["promotion"] = promotion;
			// The items and points it used are the player's no more; its coin comes with the status.
			foreach (var used in Trees.List(action, "items").OfType<Dictionary<string, object>>())
			{
				Hold(record, Convert.ToInt32(used["itemId"]), -Convert.ToInt32(used["count"]));
			}
			User(record)["point"] = Convert.ToInt64(User(record)["point"]) - Convert.ToInt64(action["point"]);
		}

		/// <summary>
		/// The player's remodel of the action's master data row (the login's remodels, one a row),
		/// changed as the client's BuildingRemodelModel is: a delivery adds the price it pays (its
		/// points and items taken from the player; its coin comes with the status), the development
		/// starts at the time of the action, and its completion makes the remodel done.
		/// </summary>
		private static void Remodel(UserRecord record, Dictionary<string, object> action)
		{
			var def = Def<BuildingRemodelDef>.SafeGet(Convert.ToInt32(action["remodelId"]));
			if (def == null)
			{
				return;
			}
			var remodels = Trees.List(record.city, "remodels");
			var kept = remodels.OfType<Dictionary<string, object>>().FirstOrDefault(x => Convert.ToInt32(x["remodelId"]) == def.id);
			var remodel = kept == null ? new BuildingRemodelModel(def) : ObjSerializer.Deserialize<BuildingRemodelModel>(new DeserializationRoot(kept));
			switch (action["action"] as string)
			{
				case "BuildingRemodel_delivery":
				{
					var price = ObjSerializer.Deserialize<PriceModel>(new DeserializationRoot(action["price"]));
					remodel.Delivery(price);
					foreach (var item in price.items)
					{
						Hold(record, item.item.id, -item.count);
					}
					User(record)["point"] = Convert.ToInt64(User(record)["point"]) - price.point;
					break;
				}
				case "BuildingRemodel_developStart":
					remodel.Develop(ObjSerializer.Deserialize<DateTime>(new DeserializationRoot(action["time"])));
					break;
				default:
					remodel.DevelopComplete();
					break;
			}
			remodels.Remove(kept);
			remodels.Add(BlankAnswers.Serialize(remodel));
		}

		/// <summary>
		/// The rank-up is over: the building is its master data's row, turned when the rank-up
		/// says so, and the buildings it used up are gone.
		/// </summary>
		private void CompletePromotion(UserRecord record, Dictionary<string, object> action)
		{
			var building = Find(record, action["hash"] as string);
			var promotion = building == null || !building.ContainsKey("promotion") ? null : building["promotion"] as Dictionary<string, object>;
			var def = promotion == null || !promotion.ContainsKey("promotionId") ? null : Def<BuildingPromotionDef>.SafeGet(Convert.ToInt32(promotion["promotionId"]));
			if (def == null)
			{
				return;
			}
			foreach (var material in Trees.List(promotion, "buildings"))
			{
				Remove(record, material as string);
			}
			building["buildingId"] = def.toParam.building.id;
			building["level"] = def.toParam.level;
			if (Convert.ToBoolean(promotion["rotation"]))
			{
				building["rotation"] = !Convert.ToBoolean(building["rotation"]);
			}
			building["collectedAt"] = action["time"];
			building.Remove("promotion");
		}

		/// <summary>
		/// The trouble reserved striking the building of the action at the time of the action
		/// (BuildingHappeningModel, as StartHappeningAction starts it on the client).
		/// </summary>
		private static object Strike(Dictionary<string, object> reserve, Dictionary<string, object> action)
		{
			var reserved = ObjSerializer.Deserialize<HappeningReservedModel>(new DeserializationRoot(reserve));
			var time = DateTimeOffset.FromUnixTimeSeconds(Convert.ToInt64(action["time"])).UtcDateTime;
			var tree = (Dictionary<string, object>)BlankAnswers.Serialize(new BuildingHappeningModel(reserved.happening, time, reserved.userHappeningId, action["hash"] as string, Convert.ToInt32(action["attackValue"]), reserved.rewards, reserved.friendReward));
			tree["randSeed"] = reserve["randSeed"];
			return tree;
		}

		/// <summary>
		/// The level reached, which the next login answer carries; a level above the one held puts
		/// its master data's coin, point, item and building rewards in the present box (gold is not
		/// given).
		/// </summary>
		private static void LevelUp(UserRecord record, int levelId, Presents presents)
		{
			var level = Def<LevelDef>.SafeGet(levelId);
			if (level == null || levelId <= Convert.ToInt32(User(record)["levelId"]))
			{
				return;
			}
			User(record)["levelId"] = levelId;
			var description = "Level " + levelId;
			foreach (var reward in level.rewards)
			{
				if (reward is CoinReward)
				{
					presents.Give(record, "COIN", ((long)((CoinReward)reward).value).ToString(), description);
				}
				else if (reward is ItemReward)
				{
					presents.Give(record, "ITEM", ((ItemReward)reward).item.id + "," + (int)((ItemReward)reward).value, description);
				}
				else if (reward is BuildingReward)
				{
					presents.Give(record, "BUILDING", ((BuildingReward)reward).building.id + "," + (int)((BuildingReward)reward).value, description);
				}
				else if (reward is BattlePointReward)
				{
					presents.Give(record, "POINT", ((int)((BattlePointReward)reward).value).ToString(), description);
				}
			}
		}

		/// <summary>
		/// The area the player is in grows to the range sent, for the points it costs, when the
		/// player holds them.
		/// </summary>
		private static void Extend(UserRecord record, Dictionary<string, object> action)
		{
			var user = User(record);
			var area = Trees.List(record.city, "areas").OfType<Dictionary<string, object>>().FirstOrDefault(x => (x["hash"] as string) == (user["currentArea"] as string));
			var point = Convert.ToInt64(action["point"]);
			if (area == null || Convert.ToInt64(user["point"]) < point)
			{
				return;
			}
			user["point"] = Convert.ToInt64(user["point"]) - point;
			foreach (var key in new[] { "fromX", "fromY", "toX", "toY" })
			{
				area[key] = action[key];
			}
		}

		/// <summary>
		/// The actions of a list, those packed into a Combined action in their place.
		/// </summary>
		public static IEnumerable<object> Flatten(List<object> actions)
		{
			foreach (var item in actions)
			{
				var action = item as Dictionary<string, object>;
				if (action != null && (action["action"] as string) == "Combined" && action.ContainsKey("actions") && action["actions"] is List<object>)
				{
					foreach (var inner in Flatten((List<object>)action["actions"]))
					{
						yield return inner;
					}
				}
				else
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// A building of the store entry at x, y, owned by the player and started now. Gold, when
		/// the build is paid with it, must be in the player's hands and is taken.
		/// </summary>
		private void Build(UserRecord record, Dictionary<string, object> action, int gold)
		{
			var store = Def<StoreBuildingDef>.SafeGet(Convert.ToInt32(action["storeBuildingId"]));
			if (store == null)
			{
				return;
			}
			var user = User(record);
			if (gold > 0)
			{
				if (Convert.ToInt32(user["gold"]) < gold)
				{
					return;
				}
				user["gold"] = Convert.ToInt32(user["gold"]) - gold;
			}
			var building = new BuildingModel(
				store.building.defaultParam,
				Convert.ToInt32(action["x"]),
				Convert.ToInt32(action["y"]),
				Convert.ToBoolean(action["rotation"]),
				action["hash"] as string,
				new Users.Ref(record.id));
			// One that takes no time (a road) the client completes as it builds it.
			building.completed = building.CanCompleteAutomatically();
			Buildings(record).Add(BlankAnswers.Serialize(building));
		}

		private void Move(UserRecord record, Dictionary<string, object> action)
		{
			var updates = action["updates"] as List<object>;
			if (updates == null)
			{
				return;
			}
			foreach (Dictionary<string, object> update in updates)
			{
				var building = Find(record, update["hash"] as string);
				if (building != null)
				{
					building["x"] = update["x"];
					building["y"] = update["y"];
					building["rotation"] = update["rotation"];
				}
			}
		}

		/// <summary>
		/// Places the buildings (LayoutBuildingModel trees) of a layout sent, and the people it
		/// gives the area.
		/// </summary>
		public void Lay(UserRecord record, List<object> buildings, object people)
		{
			foreach (var laid in (buildings ?? new List<object>()).OfType<Dictionary<string, object>>())
			{
				var building = Find(record, laid["hash"] as string);
				if (building != null)
				{
					building["x"] = laid["x"];
					building["y"] = laid["y"];
					building["rotation"] = laid["rotation"];
				}
			}
			var area = Trees.List(record.city, "areas").OfType<Dictionary<string, object>>().FirstOrDefault(x => (x["hash"] as string) == (User(record)["currentArea"] as string));
			if (area != null && people != null)
			{
				area["people"] = people;
			}
		}

		private void Remove(UserRecord record, string hash)
		{
			var building = Find(record, hash);
			if (building != null)
			{
				Buildings(record).Remove(building);
			}
			record.productions.RemoveAll(x => x.hash == hash);
		}

		/// <summary>
		/// Queues the product in the building. As the client counts it, a product starts when the
		/// one queued before it in the building ends, or now when the queue is empty. Gold, when
		/// the product is paid with it, must be in the player's hands and is taken; else the
		/// product's price items, which the client paid.
		/// </summary>
		private void Produce(UserRecord record, Dictionary<string, object> action, int gold)
		{
			var hash = action["hash"] as string;
			var product = Def<BuildingProductItemDef>.SafeGet(Convert.ToInt32(action["buildingProductItemId"]));
			if (product == null || Find(record, hash) == null)
			{
				return;
			}
			if (gold > 0)
			{
				var user = User(record);
				if (Convert.ToInt32(user["gold"]) < gold)
				{
					return;
				}
				user["gold"] = Convert.ToInt32(user["gold"]) - gold;
			}
			else
			{
				foreach (var item in product.price.items)
				{
					Hold(record, item.item.id, -item.count);
				}
			}
			var last = record.productions.LastOrDefault(x => x.hash == hash);
			var start = last != null ? last.finishAt : DateTime.UtcNow;
			record.productions.Add(new Production
			{
				hash = hash,
				productItemId = product.id,
				finishAt = start + (TimeSpan)product.time,
			});
		}

		/// <summary>
		/// The player took the first count products of the building; only ones whose results were
		/// sent and whose time has passed can be taken.
		/// </summary>
		private void Collect(UserRecord record, Dictionary<string, object> action)
		{
			var hash = action["hash"] as string;
			var count = action.ContainsKey("count") ? Convert.ToInt32(action["count"]) : 0;
			for (var i = 0; i < count; i++)
			{
				var first = record.productions.FirstOrDefault(x => x.hash == hash);
				if (first == null || !first.sent || first.finishAt > DateTime.UtcNow)
				{
					return;
				}
				record.productions.Remove(first);
				var product = Def<BuildingProductItemDef>.Get(first.productItemId);
				Hold(record, product.item.id, (int)product.count);
			}
		}

		private static void Hold(UserRecord record, int itemId, int count)
		{
			var items = Trees.List(User(record), "items");
			var held = items.OfType<Dictionary<string, object>>().FirstOrDefault(x => Convert.ToInt32(x["itemId"]) == itemId);
			if (held == null)
			{
				held = new Dictionary<string, object> { { "itemId", itemId }, { "count", 0 } };
				items.Add(held);
			}
			held["count"] = Convert.ToInt32(held["count"]) + count;
			// As the client drops an item whose count reaches 0 (Items.Sub), the player holds it no more.
			if (Convert.ToInt32(held["count"]) <= 0)
			{
				items.Remove(held);
			}
		}

		/// <summary>
		/// The rewards the client paid itself as it finished a mission (FinishMissionAction): its
		/// items, buildings and points; its coin comes with the status, and gold is not given.
		/// </summary>
		private static void Reward(UserRecord record, List<Reward> rewards)
		{
			foreach (var reward in rewards)
			{
				if (reward is ItemReward)
				{
					Hold(record, ((ItemReward)reward).item.id, (int)((ItemReward)reward).value);
				}
				else if (reward is BuildingReward)
				{
					var param = ((BuildingReward)reward).building;
					Store(record, param.building.id, param.level, ((BuildingReward)reward).value);
				}
				else if (reward is BattlePointReward)
				{
					User(record)["point"] = Convert.ToInt64(User(record)["point"]) + (int)((BattlePointReward)reward).value;
				}
			}
		}

		/// <summary>
		/// Rewards the client gets beside a status: their coin (by the player's level, as CoinReward
		/// reckons it) with their items, buildings and points.
		/// </summary>
		public static void Pay(UserRecord record, List<Reward> rewards)
		{
			foreach (var coin in rewards.OfType<CoinReward>())
			{
				User(record)["coin"] = Convert.ToInt64(User(record)["coin"]) + coin.value + (int)(coin.coefficient * (Convert.ToInt32(User(record)["levelId"]) - 1));
			}
			Reward(record, rewards);
		}

		/// <summary>
		/// The train set on a depot, which the login's stations hold: as SetTrainAction does, a
		/// train other than the depot's default takes one of its items, and one replaced that was
		/// not the default goes back to the depot of items.
		/// </summary>
		private void SetTrain(UserRecord record, string hash, int trainId)
		{
			var building = Find(record, hash);
			var depot = building == null ? null : Def<BuildingDef>.SafeGet(Convert.ToInt32(building["buildingId"]));
			var train = Def<TrainDef>.SafeGet(trainId);
			var defaultTrain = depot == null ? null : depot.passiveSkills.OfType<RailwayDepotPassiveSkill>().Select(x => x.depotSkill.train).FirstOrDefault();
			if (train == null || defaultTrain == null)
			{
				return;
			}
			var stations = Trees.List(record.city, "stations");
			var station = stations.OfType<Dictionary<string, object>>().FirstOrDefault(x => (x["userBuildingHash"] as string) == hash);
			var current = station == null ? defaultTrain : Def<TrainDef>.Get(Convert.ToInt32(station["train"]));
			if (train.id != defaultTrain.id)
			{
				Hold(record, train.item.id, -1);
			}
			if (current.id != defaultTrain.id)
			{
				Hold(record, current.item.id, 1);
			}
			if (station == null)
			{
				station = new Dictionary<string, object> { { "userBuildingHash", hash } };
				stations.Add(station);
			}
			station["train"] = trainId;
		}

		/// <summary>
		/// For each building with products whose results were not sent, a Product_upgrade action
		/// (plain tree, with the next sequence number) carrying the results of the building's
		/// queue: the product's item, as many as the master data gives. They are drawn as the
		/// production starts; the client holds a product finished once it has them and its time
		/// has passed.
		/// </summary>
		public List<object> FinishedProductions(UserRecord record)
		{
			var actions = new List<object>();
			foreach (var hash in record.productions.Where(x => !x.sent).Select(x => x.hash).Distinct().ToList())
			{
				var ended = record.productions.Where(x => x.hash == hash).ToList();
				var products = ended.Select(Results).ToList();
				var upgrade = new UpgradeProductItemAction();
				upgrade.userId = record.id;
				upgrade.target = new CollectionManager<BuildingModel>.Ref(hash);
				Set(upgrade, "productItems", products);
				var tree = (Dictionary<string, object>)BlankAnswers.Serialize(upgrade);
				tree["sequence"] = ++record.sequence;
				actions.Add(tree);
			}
			return actions;
		}

		/// <summary>
		/// The production's results, as sent: the product's item, as many as the master data gives.
		/// </summary>
		private static ProductUpgradeItemModel Results(Production production)
		{
			var def = Def<BuildingProductItemDef>.Get(production.productItemId);
			var product = new ProductUpgradeItemModel(def);
			Set(product, "upgradeItems", new List<UpgradeItemModel> { new UpgradeItemModel(def.item, (int)def.count, 1) });
			production.sent = true;
			return product;
		}

		/// <summary>
		/// Adds count (less when negative) of the building at the level to the player's storage;
		/// false when there are not that many to take.
		/// </summary>
		private static bool Store(UserRecord record, int buildingId, int level, int count)
		{
			var storages = Trees.List(User(record), "storages");
			var stored = storages.OfType<Dictionary<string, object>>().FirstOrDefault(x => Convert.ToInt32(x["buildingId"]) == buildingId && Convert.ToInt32(x["level"]) == level);
			if (stored == null)
			{
				stored = new Dictionary<string, object> { { "buildingId", buildingId }, { "level", level }, { "count", 0 } };
				storages.Add(stored);
			}
			if (Convert.ToInt32(stored["count"]) + count < 0)
			{
				return false;
			}
			stored["count"] = Convert.ToInt32(stored["count"]) + count;
			return true;
		}

		/// <summary>
		/// The active skill an action used: the login slot's building's (the action's
		/// "slotBuildingId") or the building's own at its level.
		/// </summary>
		private static BuildingActiveSkill Skill(Dictionary<string, object> building, Dictionary<string, object> action)
		{
			object slot;
			var def = Def<BuildingDef>.Get(Convert.ToInt32(action.TryGetValue("slotBuildingId", out slot) && slot != null ? slot : building["buildingId"]));
			var param = slot != null ? null : BuildingActiveSkillParamDef.Get(def, Convert.ToInt32(building["level"]));
			return param != null ? param.activeSkill : def.activeSkill;
		}

		/// <summary>
		/// The coin boost a skill puts on its building (the action's "abilityHash"), as
		/// StartAbilitySkillAction does: from the time of the action for the skill's time, in the
		/// place of the one it had.
		/// </summary>
		private static void BoostCoin(UserRecord record, Dictionary<string, object> action)
		{
			var building = Find(record, action["hash"] as string);
			var skill = building == null ? null : Skill(building, action) as BoostCoinActiveSkill;
			if (skill == null)
			{
				return;
			}
			var start = DateTimeOffset.FromUnixTimeSeconds(Convert.ToInt64(action["time"])).UtcDateTime;
			var boost = new BoostCoinAbilityModel();
			boost.UpdateStatus(action["abilityHash"] as string, start, start + (TimeSpan)skill.skillParam.time, skill.GetEffects());
			var tree = (Dictionary<string, object>)BlankAnswers.Serialize(boost);
			var abilities = Trees.List(building, "abilities");
			abilities.RemoveAll(x => Equals(((Dictionary<string, object>)x)["type"], tree["type"]));
			abilities.Add(tree);
		}

		/// <summary>
		/// The fever a skill sets on a mine (the action's "secondaryHash"), as
		/// FeverMiningActiveSkillAction does on the mine's MiningModel: it ends the skill's time
		/// after the action.
		/// </summary>
		private static void Fever(UserRecord record, Dictionary<string, object> action)
		{
			var building = Find(record, action["hash"] as string);
			var mine = Find(record, action["secondaryHash"] as string);
			var skill = building == null ? null : Skill(building, action) as FeverMiningActiveSkill;
			var def = mine == null ? null : MiningDef.Get(Def<BuildingDef>.Get(Convert.ToInt32(mine["buildingId"])));
			if (skill == null || def == null)
			{
				return;
			}
			var minings = Trees.List(record.city, "minings");
			var mining = minings.OfType<Dictionary<string, object>>().FirstOrDefault(x => Convert.ToInt32(x["id"]) == def.id);
			if (mining == null)
			{
				mining = new Dictionary<string, object> { { "id", def.id }, { "depth", 0 } };
				minings.Add(mining);
			}
			mining["feverEndAt"] = Convert.ToInt64(action["time"]) + (long)skill.skillParam.time.TotalSeconds;
		}

		private static Dictionary<string, object> Mission(UserRecord record, Dictionary<string, object> action)
		{
			return Trees.List(record.city, "missions").OfType<Dictionary<string, object>>().FirstOrDefault(x => (x["hash"] as string) == (action["hash"] as string));
		}

		private static Dictionary<string, object> Find(UserRecord record, string hash)
		{
			return Buildings(record).OfType<Dictionary<string, object>>().FirstOrDefault(x => hash != null && (x["hash"] as string) == hash);
		}
	}
}
