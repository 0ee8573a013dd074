/*
 * Components that draw extra content over the grid, each finding the GridFacade on its own object
 * and exposing OnUpdate as their update hook. One outlines the player's inviolable area in
 * multiplayer sessions through an AreaDrawer, rebuilding it only when the rectangle changes. One
 * creates temporary placeable buildings through the facade, optionally handing them to the session
 * so they collide, and destroys them on release. One marks river cells next to the current user's
 * waterways with pooled temporary buildings, recomputing at most once per frame in LateUpdate.
 */
using System.Linq;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using President;
using President.Models;
using President.Models.Defs;

namespace President.Grid
{
	/// 画面装飾者
	public abstract class GridDecorator : MonoBehaviour
	{
		/// <summary>
		/// Looked up on each access, so the decorator must share its GameObject with the
		/// GridFacade.
		/// </summary>
		protected GridFacade facade { get { return GetComponent<GridFacade>(); } }
		
		public virtual void OnUpdate() { }
	}

/// 最大領土を視覚化するオブジェクト
public class InviolableAreaDrawer : GridDecorator
{
	private RectArea m_lastRect;
	private AreaDrawer<LineEffect> m_drawer;
	
	public override void OnUpdate()
	{
		var area = Session.current.GetInviolableArea(Session.current.self);
		
		if(CheckCreateOrDestroy(area))
		{
			if (m_drawer == null) m_drawer = new AreaDrawer<LineEffect>(GridEffects.Type.LINE_EFFECT);
			// Redraws only when the rectangle differs from the last one drawn.
			if (!m_lastRect.Equals(area.rect)) {
				m_lastRect = area.rect;
				m_drawer.SetAreas(new List<IArea>{ area.rect});
			}
		} else {
			// Resetting the remembered rectangle makes the outline redraw when the area returns.
			m_lastRect = new RectArea(0,0,0,0);
			OnDestroy();
		}
	}
	
	private bool CheckCreateOrDestroy(InviolableArea area)
	{
		if (!Session.current.isMulti) return false;
		
		if (area == null) return false;
		
		return true;
	}
	
	/// <summary>
	/// Unity also calls this when the component is destroyed, so the drawer is disposed in both
	/// cases.
	/// </summary>
	private void OnDestroy()
	{
		if (m_drawer != null) {
			m_drawer.Dispose();
			m_drawer = null;
		}
	}
}

/// 仮の建物を表示する
public class VirtualBuildingPlacer : GridDecorator, IHasBuildings
{
	private List<Building> m_buildings = new List<Building>();
	[SerializeField]
	private Building m_temporaryBuildingPrefab;
	
	public IEnumerable<Building> buildings { get { return m_buildings; } }
	
	/// 指定された UserModel を使用した Building
	public Building AcquireForVisualization(UserModel user, BuildingDef building, Vector2 pos, bool rot, bool completed)
	{
		var model = new TemporaryBuildingModel(new Users.Ref(user), building.defaultParam, completed);
		return Acquire(model, pos, rot, BuildingConfig.Effect);
	}
	
	public Building Acquire(BuildingDef def, Vector2 pos, bool rot)
	{
		var model = new TemporaryBuildingModel(def.defaultParam);
		return Acquire(model, pos, rot, BuildingConfig.Effect);
	}

	public Building Acquire(BuildingDef def, Vector2 pos, bool rot, bool canInput, bool isCollide, BuildingConfig config)
	{
		var model = new TemporaryBuildingModel(def.defaultParam);
		model.canInput = canInput;
		model.isCollide = isCollide;
		
		
		var building = Acquire(model, pos, rot, config);
		if(isCollide){
			// Only colliding models are handed to the session, and Release hands them back.
			Session.current.buildings.ManageTemporaryBuilding(model);
		}
		return building;
	}

	/// <summary>
	/// Every Acquire overload ends here: the model is marked virtual and placeable, positioned and
	/// rotated, and the new building is tracked for Release.
	/// </summary>
	public Building Acquire(TemporaryBuildingModel model, Vector2 pos, bool rot, BuildingConfig config)
	{
		model.isVirtual = true;
		model.SetPlacable(true);
		model.pos = pos;
		model.rotation = rot;
		var building = this.facade.CreateBuilding(model,config,false);
		m_buildings.Add(building);
		return building;
	}
	
	public void Clear()
	{
		// Iterates a copy because Release removes from m_buildings.
		foreach(var building in m_buildings.ToArray())
		{
			Release(building);
		}
	}

	public void Release(Building building)
	{
		// Buildings not acquired here are ignored.
		if(m_buildings.Remove(building))
		{
			Destroy(building.gameObject);
			
			var temporaryModel = building.model as TemporaryBuildingModel;
			if(temporaryModel.isCollide){
				Session.current.buildings.UnmanageTemporaryBuilding( temporaryModel );
			}
		}
	}
}

/// 川沿いに水路を表示し続ける
public class WaterwayPresenter : GridDecorator, IHasBuildings
{
	[SerializeField]
	private Building m_temporaryBuildingPrefab;
	private Queue<Building> m_temporaryInvisibles = new Queue<Building>();
	private List<Building> m_buildings = new List<Building>();
	
	public IEnumerable<Building> buildings { get { return m_buildings; } }
	
	bool needReposition = false;
	
	public override void OnUpdate()
	{
		// Only sets a flag; LateUpdate repositions once per frame however many updates arrive.
		needReposition = true;
	}
	
	void LateUpdate()
	{
		if (needReposition) {
			Reposition();
			needReposition = false;
		}
	}
	
	private void Reposition()
	{
		// Old markers go back to the pool through dls instead of being destroyed.
		this.m_buildings.Clear(dls);
		var positions = new HashSet<Vector2>();
		foreach(var obb in (facade.currentUser.buildings.waterways).GetAll())
		{
			var self = obb.building;
			// Checks the four neighbours given by Direction values 0 to 3.
			for(var i = 0; i < 4; i++)
			{
				var direction = ((Direction)i).GetVector();
				var target = self.pos + direction;
				// The set keeps a river cell shared by two waterways down to one marker.
				if(positions.Contains(target)){ continue; }
				
				var type = facade.groundInfo.GetAt(target, false);
				var buildingAt = facade.session.buildings.GetAt(target);
				// A marker goes only on river ground with no building on it.
				if(type == GroundType.RIVER && buildingAt == null)
				{
					positions.Add(target);
				}
			}
		}
		
		foreach(var position in positions)
		{
			var building = Acquire();
			building.color = Color.white;
			(building.model as TemporaryBuildingModel).pos = position;
			m_buildings.Add(building);
		}
	}
	
	private Building Acquire()
	{
		// Pooled markers are reused before new ones are created.
		if(m_temporaryInvisibles.Any())
		{
			return m_temporaryInvisibles.Dequeue();
		}
		
		var model = new TemporaryBuildingModel(ConstantsDef.Instance.waterwayDecorator.defaultParam);
		model.SetPlacable(true);
		return facade.CreateBuilding(model, BuildingConfig.Effect, false);
	}
	
	private void Release(Building building)
	{
		var model = (building.model as TemporaryBuildingModel);
		// Released markers are moved to (1000, 1000) and kept for reuse rather than destroyed.
		model.pos = new Vector2(1000f, 1000f);
		m_temporaryInvisibles.Enqueue(building);
	}

	void dls (Building x) {
		this.Release(x);
	}
}
}
