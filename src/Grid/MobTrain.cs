/*
 * Drives a train of map characters along rail paths from a station. Initialize builds a lead
 * TrainPathMovement, loads the lead and then the carry model, chains one follower movement per
 * extra car, and only after that enters the move state. Update turns wall-clock time into a capped
 * delta for the current TrainState, and Move advances the lead and then each follower, placing and
 * rotating their objects. A missing asset destroys the train's object and disposes the requests
 * kept so far.
 */
using System.Linq;
using System;
using Assets.President.Grid.Mob.Movements;
using UnityEngine.Assertions;
namespace President.Grid{
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using President.Models;


	public class MobTrain : MonoBehaviour
	{
		private static readonly Logger Logger = new Logger("mob");
		private string leadFilename { get {return station.train.leadChara;} }
		private string carryFilename { get {return station.train.carryChara;} }

		private float baseSpeed { get {return station.train.speed;} }
		public float speed {get{return m_speed;} set{m_speed = value;} }

		public System.Action OnStopStation;
		private DateTime m_lastTime;
		private int charaCount { get {return station.train.count;} }

		public TrainPathMovement movement;
		public StationModel station;

		/// <summary>
		/// Percentage multiplier on the station's base speed; the default 100 leaves it unchanged.
		/// </summary>
		public float m_speed  = 100;


		private List<AssetRequester> m_assets = new List<AssetRequester>();
		/// <summary>
		/// Index 0 is the lead car; each later entry wraps the movement of the entry before it.
		/// </summary>
		private List<CTuple<TrainMovement, GameObject>> m_charas = new List<CTuple<TrainMovement, GameObject>>();

		/// <summary>
		/// Yields the occupied route front to back: the lead's next path, every car's non-null
		/// current path, then the last car's previous path if there is one.
		/// </summary>
		public IEnumerable<IMobPath> GetAllPath()
		{
			if(m_charas.Count == 0) yield break;

			yield return m_charas[0].first.Next;
			var paths = m_charas.Select(chara => chara.first.Current).Where(path => path != null);

			foreach(var path in paths)
			{
				yield return path;
			}

			var prev = m_charas.Last().first.Prev;
			if(prev != null) yield return prev;
		}


		public bool Initialize(
			BuildingModel start,
			List<BuildingModel> paths
		)
		{
			station = start.station;

			// Only buildings with a station can start a train.
			if(station == null) return false;

			var startPos = ModelExtensions.GetLayer(start).ToVector();
			var leadMovement = new TrainPathMovement();

			if(!leadMovement.Initialize(paths, charaCount, startPos))
				return false;

			movement = leadMovement;

			if(movement == null) return false;

			// The lead's object stays null until its asset loads; nothing moves before then
			// because the move state is entered last.
			m_charas.Add(new CTuple<TrainMovement, GameObject>(movement, null));
			LoadAsset(leadFilename, lead =>
			{
				m_charas[0].second = InstantiateChara(lead);
				LoadAsset(carryFilename, carry =>
				{
					var before = (TrainMovement)movement;

					// Middle cars use the carry model and a final car reuses the lead model as the
					// tail: a count of 4 gives lead, two carries and tail, while a count of 1
					// gives the lead alone.
					for(int index = 0; index < charaCount - 2; index++)
					{
						before = new TrainCarryMovement(before);
						m_charas.Add(new CTuple<TrainMovement, GameObject>(before, InstantiateChara(carry)));
					}

					if(charaCount > 1)
					{
						before = new TrainCarryMovement(before);
						m_charas.Add(new CTuple<TrainMovement, GameObject>(before, InstantiateChara(lead)));
					}

					this.State().Enter<TrainMoveState>();
				});
			});

			return true;
		}

		public bool UpdatePath(List<BuildingModel> paths)
		{
			return movement.UpdatePath(paths);
		}

		public void LoadAsset(string filename, Action<UnityEngine.Object> onLoad)
		{

			var requester = new AssetRequester(0);
			requester.OnUpdateHolder += (holder)=>{

				// A missing bundle tears down the whole train.
				if(holder.asset == null)
				{
					Logger.Error("AssetBundle is not found : " + filename);
					Destroy();
					return;
				}
				// Unity's overloaded null check catches a train destroyed while the load was
				// pending.
				if(this == null || this.gameObject == null) return;
				// Kept so that Destroy can dispose it.
				m_assets.Add(requester);
				onLoad(holder.asset);
			};
			var location = AssetLocation.MapCharacterBundle("MapCharacter", filename);
			requester.asset = location;
		}


		public GameObject InstantiateChara(UnityEngine.Object obj)
		{
			var chara = new GameObject("chara");
			chara.transform.parent = transform;

			var t = (GameObject.Instantiate(obj) as GameObject);
			t.transform.parent = chara.transform;
			// The model sits inside a wrapper at local z -3000 and 0.9 scale; Move positions the
			// wrapper, so this offset is kept.
			t.transform.localPosition = new Vector3(0, 0, -3000);
			t.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

			return chara;
		}

		void Destroy()
		{
			foreach(var assetRequest in m_assets)
			{
				assetRequest.Dispose();
			}

			GameObject.Destroy(this.gameObject);
		}

		public void Roate(float angle, GameObject chara)
		{
			// Resets, tilts -30 degrees about x, then yaws by 45 plus the path angle, so an angle
			// of 90 gives 135.
			chara.transform.localRotation = Quaternion.identity;
			chara.transform.Rotate(-30, 0, 0);
			chara.transform.Rotate(0, 45 + angle, 0);
		}

		public void SetAnimation(string animationName)
		{
			// Only the name idol freezes the animators; any other name sets speed 1.
			var stop = (animationName == "idol");

			foreach(var chara in m_charas)
			{
				var animator = chara.second.gameObject.GetComponentInChildren<Animator>();
				if(animator != null) animator.speed = stop?0:1;
			}
		}

		protected void Update()
		{
			var state = this.GetCurrentState() as TrainState;

			if(state == null) return;

			var current = DateTime.Now;
			// Zero ticks marks the first frame, which then gets a zero delta.
			if(m_lastTime.Ticks == 0) m_lastTime = current;
			var seconds = (float)(current - m_lastTime).TotalSeconds;
			m_lastTime = current;

			// A clock set backwards skips the frame, and steps are capped at 3 seconds so a long
			// pause cannot throw the train far ahead.
			if(seconds < 0) return;

			state.Move(seconds < 3 ? seconds : 3);
		}

		public void Move(float delta)
		{
			var pos = Vector3.zero;
			var angle = 0.0f;
			// Distance is delta times speed percent times base speed: 0.5 s at speed 100 with base
			// 40 gives 0.5*100*40/100 = 20.
			var delt = delta * speed * baseSpeed / 100;

			m_charas[0].first.MovePosition(delt, charaCount, out pos, out angle);
			Roate(angle, m_charas[0].second);
			m_charas[0].second.transform.position = pos;

			// Followers move after the lead, in the order their movements were chained.
			for(var index = 1; index < m_charas.Count; index++)
			{
				var c = m_charas[index];
				c.first.MovePosition(delt, charaCount, out pos, out angle);
				Roate(angle, c.second);
				c.second.transform.position = pos;
			}
		}
	}
}
