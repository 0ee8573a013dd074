/*
 * Static builders that turn a building, road, river edge, rail or random point into a ready mob
 * movement. The path-based builders create a start path of the requested IMobPath type and pick a
 * neighbouring path to head for. They then pass position, path, layer offset and heading to the
 * movement's Initialize, and return null when no path exists or Initialize fails. GetRoadPath
 * finds the walk path on a road next to a building, and the human, far-road and to-target builders
 * chain through it.
 */
using President.Models;
using System.Linq;
using Assets.President.Grid.Mob.Movements;
using UnityEngine.Assertions;
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;
using System;

namespace President.Grid{
	public class CreateRandomMovement{
		/// <summary>
		/// Starts on the building's own cell, lifted by its layer offset, and heads for the first
		/// neighbouring path, with the heading taken from that path's angle relative to the start
		/// area.
		/// </summary>
		public static RandomMovement StartBuilding<T>(BuildingModel model)
		where T : class, IMobPath, new()
		{
			var pos = model.pos;
			var zoffset = GridLayerExtensions.ToVector(model.GetLayer());
			var randomMovement = new RandomMovement();
			var iniArea = new T();
			iniArea.Initialize(zoffset + (Vector3)pos);
			var path = iniArea.NearPath().FirstOrDefault();
			if(path == null) return null;

			return randomMovement.Initialize(pos, path, zoffset, path.GetAngle(iniArea)) ? randomMovement : null;
		}

		/// <summary>
		/// 移動不可能エリアを周りを移動するRandom
		/// 衝突判定のため、移動不可能エリアに隣接していることが前提
		/// </summary>
		public static RandomMovement StartNearWater<T>(BuildingModel model)
			where T : class, IMobPath, new()
		{
			var ginfo = model.parent.groundInfo;
			var pos = 
				model.GetArea().GetNeighboringPositions()
				.FirstOrDefault(pp => ginfo.GetAt(pp) == GroundType.RIVER)
			;

			var iniArea = new T();
			iniArea.Initialize(pos);



			var path = iniArea.NearPath().Choose();
			if(path  == null) return null;

			var angle = path.GetAngle(iniArea);
			var zoffset = GridLayerExtensions.ToVector(model.GetLayer());
			var randomMovement = new RandomMovement();
			return randomMovement.Initialize(iniArea.GetPosition() + zoffset, path, zoffset, angle) ? randomMovement : null;
		}


		/// <summary>
		/// Like StartNearWater, but the start is one of the building's neighbouring roads, picked
		/// with Choose; a building with no neighbouring roads yields null.
		/// </summary>
		public static IMobMovement StartNearRoad<T>(BuildingModel model)
			where T : class, IMobPath, new()
		{
			var roads = model.neighboringRoads.ToList();
			if(roads.Count == 0) return null;

			var start = roads.Choose();

			var iniArea = new T();
			iniArea.Initialize(start.pos);

			var path = iniArea.NearPath().Choose();
			if(path == null) return null;
			var angle = path.GetAngle(iniArea);
			var zoffset = GridLayerExtensions.ToVector(model.GetLayer());
			var randomMovement = new RandomMovement();
			return randomMovement.Initialize(iniArea.GetPosition() + zoffset, path, zoffset, angle) ? randomMovement : null;
		}

		/// <summary>
		/// Setup is handed to TrainRandomMovement with the car count, and the start offset is the
		/// BUILDING layer vector whatever the model's own layer is.
		/// </summary>
		public static TrainMovement StartNearRail<T>(BuildingModel model, int charaCount)
			where T : class, IMobPath, new()
		{
			var t = new TrainRandomMovement();

			var start = GridLayer.BUILDING.ToVector();
			return t.Initialize(model, charaCount, start) ? t : null;
		}



		/// <summary>
		/// Takes a neighbouring road (the first one when isRandom is false, otherwise one picked
		/// with Choose), finds the cell beside it that holds this model, seeds a RoadWalkPath there
		/// and returns its first neighbouring path.
		/// </summary>
		public static IMobPath GetRoadPath(BuildingModel model, bool isRandom = true)
		{

			// A null model or null neighbour data returns null, which callers treat as no route.
			if(model == null || model.neighborings == null) return null;

			var roads = model.neighboringRoads.ToList();
			if(roads.Count == 0) return null;

			var start = !isRandom ? roads.First() : roads.Choose();
			var pos = start.GetArea().GetNeighborings().FirstOrDefault(f => start.parent.GetAt(f) == model);

			var startArea = new RoadWalkPath();
			var zoffset = GridLayerExtensions.ToVector(model.GetLayer());
			startArea.Initialize(pos.ToVector3() + zoffset);

			var path = startArea.NearPath().FirstOrDefault();
			return path;
		}

		public static StayMovement StayBuildingForHuman(BuildingModel model){


			var area = model.GetArea();



			// The z shift grows with footprint depth: a shape.y of 2 gives -2/2*50 = -50 on top of
			// the BUILDING layer.
			var zoff = GridLayer.BUILDING.ToVector() + new Vector3(0, 0, -model.shape.y/2f* 50f);
			if(!model.rotation){

				// Unrotated buildings place the figure at the bottom walk point of the left
				// column, centred vertically: area.y 3 and maxY 5 give (3+5-1)/2 = 3.5, facing 180
				// degrees; rotated ones use the right point of the top row, centred horizontally,
				// facing 90.
				var pos = new Vector2(area.x, ((float)area.y+area.maxY-1)/2f);
				var path2 = new RoadWalkPath(pos, RoadWalkPath.WalkpathPoint.BOTTOM);

				return new StayMovement(path2.GetPosition(), zoff, 180f);
			}else{
				var pos = new Vector2((area.x+area.maxX)/2f, area.maxY);
				var path2 = new RoadWalkPath(pos, RoadWalkPath.WalkpathPoint.RIGHT);
				return new StayMovement(path2.GetPosition(), zoff, 90f);
			}

		}
		public static global::Assets.President.Grid.Mob.Movements.FlyMovement StartBuildingForFly(BuildingModel model){
			var building = SingletonBehaviour<GridFacade>.Instance.Retrieve(model);
			var pos = building.balloonRoot.position;
			var offset = GridLayerExtensions.ToVector(GridLayer.BUILDING_EFFECT);
			// The flyer crosses from x 2000 to x -2000 at the balloon root's height and depth, on
			// the BUILDING_EFFECT layer.
			var start = new Vector3(2000, pos.y, pos.z) + offset;
			var end = new Vector3(-2000, pos.y, pos.z) + offset;

			return new global::Assets.President.Grid.Mob.Movements.FlyMovement(start, end);
		}

		public static StayMovement StayRoadForGarbage(){
			var all = SingletonBehaviour<GridFacade>.Instance.buildings.Where(b => b.model.isRoad);

			// With no roads at all, any building is used as the spot.
			if(all.Count() == 0) all = SingletonBehaviour<GridFacade>.Instance.buildings;

			var list = all.ToArray();
			var n = list[UnityEngine.Random.Range(0, list.Length)];

			// Jitters the point up to half a cell each way within the chosen cell.
			var pos = n.pos
				+ new Vector2(
					UnityEngine.Random.Range(-0.5f,  0.5f),
					UnityEngine.Random.Range(-0.5f,  0.5f)
				);

			var worldPos = GridFacade.GridToWorld(pos);
			return new StayMovement(worldPos, GridLayer.BUILDING.ToVector(), 0f);
		}

		/// <summary>
		/// The figure stands on the road path beside the building and first walks toward that
		/// path's first neighbour, with the heading taken from that step.
		/// </summary>
		public static RandomMovement StartNearRoadForHuman(BuildingModel model){

			var path = GetRoadPath(model);
			if(path == null) return null;

			var offset = GridLayerExtensions.ToVector(model.GetLayer());
			var pos = path.GetPosition() + offset;
			var anotherPath = path.NearPath().FirstOrDefault();
			if(anotherPath == null) return null;

			var angle = anotherPath.GetAngle(path);
			var path2 = anotherPath;
			var randomMovement = new RandomMovement();
			return randomMovement.Initialize(pos, path2, offset, angle) ? randomMovement : null;
		}

		public static FreePointMovement StartFromRandomPointForAnimal()
		{
			var pos = SingletonBehaviour<GridFacade>.Instance.GetPlacablePositionForAnimal(false);
			var zoffset = GridLayerExtensions.ToVector(GridLayer.BUILDING);
			var free = new FreePointMovement();
			free.Initialize(pos, zoffset, false);
			return free;
		}
		public static FreePointMovement StartFromRandomPointForFish(bool isEvent = false)
		{
			var pos = !isEvent ? SingletonBehaviour<GridFacade>.Instance.GetPlacablePositionForAnimal(true) : SingletonBehaviour<GridFacade>.Instance.GetPlacablePositionForAnimalEvent();
			// A zero position is treated as no spot found.
			if(pos == Vector2.zero)
			{
				return null;
			}
			var zoffset = GridLayerExtensions.ToVector(GridLayer.BUILDING);
			var free = new FreePointMovement();
			if(isEvent)
			{
				free.InitializeEvent(pos, zoffset);
			}
			else
			{
				free.Initialize(pos, zoffset, true);
			}
			return free;
		}


		/// <summary>
		/// Walks outward up to four steps from the building's road, never stepping straight back to
		/// the path just left, then reverses the list so the movement ends at the building: road A
		/// then B, C, D, E becomes E, D, C, B, A.
		/// </summary>
		public static PathMovement ComeUpFromFarRoad<T>(BuildingModel model, int index)
			where T : class, IMobPath, new()
		{
			
			var path1 = GetRoadPath(model);
			if(path1 == null) return null;

			var hunt = new List<IMobPath>(){path1};

			IMobPath prev = null;

			for(int i = 0; i < 4; i++)
			{
				var list = path1.NearPath().Where(np => !np.Equals(prev)).ToList();

				if(!list.Any())break;

				var p2 = list.Choose();
				
				hunt.Add(p2);

				prev = path1;
				path1 = p2;
			}



			hunt.Reverse();
			var path = new PathMovement();
			return path.Initialize(hunt, Vector3.zero) ? path : null;
		}

		public static ToTargetMovement WaytoTargetBuilding(BuildingModel start, BuildingModel target, Vector3 startPos, Vector3 offsetPos){
			List<BuildingModel> nearStartPaths;
			if(!Session.current.buildings.roads.TryGetPath(start, target, out nearStartPaths))
				return null;

			// 始点がパスに含まれていない場合はインサートする
			if(nearStartPaths[0].buildingId != start.buildingId)
				nearStartPaths.Insert(0, start);

			// 経由地のパスから移動クラスを作る
			var toPaths = new List<IMobPath>(nearStartPaths.Count);
			// Each building in the route becomes a road walk path via GetRoadPath, and a single
			// null drops the whole route.
			toPaths.AddRange(nearStartPaths.Select(path => GetRoadPath(path)));
			if(toPaths.Any(p => p == null))
				return null;

			// そのクラスを元に移動クラスを作る
			var toTarget = new ToTargetMovement();
			return toTarget.Initialize(toPaths, startPos, offsetPos) ? toTarget : null;
		}

		public static PathMovement FromToMovement(Vector2 fromPos, Vector2 toPos){
			var list = new List<IMobPath>();

			var start = new HuntMobPath(toPos, null);
			start.Initialize(fromPos);

			list.Add(start);

			var path = start.NearPath().FirstOrDefault();

			if(path != null){
				list.Add(path);
			}else{
				// With no next step from the start, a path one cell to the right is added, then
				// the start again, giving start, right cell, start.
				var path1 = new HuntMobPath(toPos, null);
				path1.Initialize(fromPos + new Vector2(1, 0));
				list.Add(path1);
				list.Add(start);
			}


			// Follows first neighbours until none remain; a path already in the list is swapped
			// for one placed at toPos before it is added.
			while(path != null){
				path = path.NearPath().FirstOrDefault();
				if(path != null){
					foreach(var l in list)
						if(l.Equals(path)){
							path = new HuntMobPath(toPos, null);
							path.Initialize(toPos);
							break;
						}
					list.Add(path);
				}
				
			}

			var offset = GridLayer.BUILDING.ToVector();
			var hunt = new PathMovement();
			return hunt.Initialize(list, offset) ? hunt : null;
		}

		public static PathMovement LeaveRoadMovement(RoadWalkPath path, Vector3 pos, float angle){

			var p2 = path.GetLeavePath();
			if(p2 == null)return null;

			var hunt = new List<IMobPath>(){path, p2};

			var offset = GridLayer.BUILDING.ToVector();
			var movement = new PathMovement();

			// This Initialize also takes the mob's current position and angle, so the move
			// continues from where it stands.
			return movement.Initialize(hunt, pos, angle, offset) ? movement : null;
		}



	}

}
