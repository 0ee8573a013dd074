/*
 * Maps building models to grid layers and shows a moving happening monster on the grid. The
 * monster takes its position from its model and sits on the building layer at a fixed z offset.
 * Initialize subscribes to the model's events, which drive the Animator, and the monster
 * repositions every frame unless the model is attacking.
 */
using UnityEngine;
using System;
using President.Models;

namespace President.Grid
{
	static class ModelExtensions
	{
		public static GridLayer GetLayer(this IBuildingModel model) {
			// Temporary buildings use the effect layer when forced to float or placeable, and the
			// building layer only when not placeable. Other models go on the ground layer if they
			// are road, bridge or rail.
			if(model is TemporaryBuildingModel) {
				TemporaryBuildingModel temp = model as TemporaryBuildingModel;
				if(temp.forceFloating) {
					return GridLayer.BUILDING_EFFECT;
				}
				return (temp.IsPlacable == false) ? GridLayer.BUILDING : GridLayer.BUILDING_EFFECT;
			}
			return (model.isRoad || model.isBridge || model.isRail) ? GridLayer.GROUND : GridLayer.BUILDING;
		}
	}

    public class Monster : Element
	{
		MoveHappeningModel m_model;
		Animator m_anim;

		public Monster()
		{
		}
		
		public MoveHappeningModel monster {
			get {
			    return m_model;
			}
		}
		
		public GridFacade facade {
			get {
				return SingletonBehaviour<GridFacade>.Instance;
			}
		}

		public Animator anim {
		    get {
		        // Cached lazily; Unity's null check also fetches the component again after the
		        // cached one is destroyed.
		        if (!m_anim) {
		            m_anim = GetComponent<Animator>();
		        }

                return m_anim;
		    }
		}
		
		public override Vector2 pos {
			get {
				return m_model.pos;
			}
		}

		public override GridLayer layer {
			get {
				return GridLayer.BUILDING;
			}
		}

		public override float zOffset {
			get {
				return -10f;
			}
		}

		public void Initialize(MoveHappeningModel model) {
			m_model = model;
			m_model.OnEvent += EventHandler;
			Rotate();
			anim.SetBool("isAttack", m_model.isAttack);
			anim.Play("idle");
		}

		void EventHandler(MoveHappeningModel.Event evt) {
			switch(evt.type) {
				case MoveHappeningModel.EventType.ATTACK:
					anim.Play("idle");
					break;
				case MoveHappeningModel.EventType.BEAT:
					anim.SetTrigger("dead");
					break;
				case MoveHappeningModel.EventType.CREATE:
					anim.Play("walk");
					break;
				case MoveHappeningModel.EventType.DAMAGE:
					anim.SetTrigger("damage");
					break;
				case MoveHappeningModel.EventType.DESTRUCTION:
					anim.Play("attack");
					break;
				case MoveHappeningModel.EventType.LEFT:
					anim.Play("walk");
					break;
				case MoveHappeningModel.EventType.MOVE:
					anim.Play("walk_slow");
					break;
				case MoveHappeningModel.EventType.NONE:
					break;
				case MoveHappeningModel.EventType.PASS:
					break;
				case MoveHappeningModel.EventType.REMOVE:
					break;
			}
		}

		void Update() {
		    if (!m_model.isAttack) {
			    Reposition();
		    }
		}
		
		public void Rotate() {
			transform.Rotate(m_model.angle);
		}
	}
}
