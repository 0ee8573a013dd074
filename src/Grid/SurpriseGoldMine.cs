/*
 * Shows a surprise as a gold mine just outside one of the four sides of the buildable area, and
 * digs it with visitors. Setup runs the base setup, then places the mine and acquires a virtual
 * building whose controller points back here. A tap or a server action puts an idle visitor into
 * VisitorHit, and CanTap lets the base class send taps only while the user's own visitor is in
 * that state. The mine blinks in the second half of its time. Completion releases the building
 * before the treasure box shows.
 */
using UnityEngine;
using President.Models;
using President.Networking;
using System.Collections;
using System.Collections.Generic;
using System;
using President.Models.Defs;

namespace President.Grid
{
	public class SurpriseGoldMine : SurpriseBase
	{
		const int GOLDMINE_ID = 378;
		[SerializeField]
		private ProgressBar progressBar;
		[SerializeField]
		private GoldMine[] mines;

		private Building building;
		private GoldMine currentMine;

		float blinkTimer = 0f;

		public override void Setup(SurpriseModel surprise)
		{
			base.Setup(surprise);
			SetupMine(surprise.position);
			this.blinkTimer = 0f;
		}

		#region Position
		public Vector3 GetPosition(int pos)
		{
			// A fresh list of all four sides, because the search removes sides from the list it is
			// given.
			return GetPosition(pos, new List<int>(new int[] { 0, 1, 2, 3 }));
		}

		/// <summary>
		/// Sides 0 and 1 are the left and right edges at mid height, and sides 2 and 3 the top and
		/// bottom edges at mid width, each middle moved 10 cells. The spot steps outward while the
		/// ground or a non-object building blocks it. When the area leaves the map bounds, that
		/// side is removed from checkPos and the first remaining side is tried; with none left, the
		/// top middle is returned.
		/// </summary>
		public Vector3 GetPosition(int pos, List<int> checkPos)
		{
			float t, b, le, r;
			GetEdges(out t, out b, out le, out r);

			Vector3 rtn = Vector3.zero;
			switch(pos % 4)
			{
				case 0:
					rtn.x = le;
					rtn.y = (t + b) / 2 - 10;
					break;
				case 1:
					rtn.x = r;
					rtn.y = (t + b) / 2 - 10;
					break;
				case 2:
					rtn.x = (le + r) / 2 - 10;
					rtn.y = t;
					break;
				case 3:
					rtn.x = (le + r) / 2 - 10;
					rtn.y = b;
					break;
			}

			BuildingDef def = Def<BuildingDef>.Get(GOLDMINE_ID);
			bool can = false;
			while(!can)
			{
				can = true;

				BuildingModel placedBuilding;
				// Area of the gold mine's footprint placed at the current spot, using the building
				// def's shape.
				RectArea area = new RectArea((int)rtn.x, (int)rtn.y, (int)def.shape.x, (int)def.shape.y);
				if(!Session.current.self.area.def.maxSize.Contains(area))
				{
					checkPos.Remove(pos % 4);
					if(checkPos.Any())
						return GetPosition(checkPos[0], checkPos);
					return new Vector2((le + r) / 2 - 10, t);
				}

				if(!Session.current.areaSetting.dontUseGroundInfo)
				{
					if (!Session.current.self.area.def.GetArea().PlacableBuilding(area, def))
					{
						can = false;
					}
				}

				if(can)
				{
					foreach (var p in area)
					{
						if(Session.current.buildings.collisionMap.TryGetValue(p, out placedBuilding))
						{
							// Object-type buildings do not block the mine; any other building in a
							// cell does.
							if (!placedBuilding.def.type.isObject)
							{
								can = false;
								break;
							}
						}
					}
				}

				if(!can)
				{
					// Side 0 lowers x, side 1 raises x, side 2 lowers y and side 3 raises y.
					switch(pos % 4)
					{
						case 0:
							rtn.x = (int)rtn.x - 1;
							break;
						case 1:
							rtn.x = (int)rtn.x + 1;
							break;
						case 2:
							rtn.y = (int)rtn.y - 1;
							break;
						case 3:
							rtn.y = (int)rtn.y + 1;
							break;
					}
				}
			}

			return rtn;
		}

		void SetupMine(int pos)
		{
			// Example: with two mines, position 3 selects index 1, which is also flipped because
			// the index is odd.
			pos = pos % 4;
			int minesIndex = pos % mines.Length;
			for (int i = 0; i < mines.Length; i++) 
			{
				GoldMine mine = mines[i];
				if (i == minesIndex) {
					mine.gameObject.SetActive (true);
					this.currentMine = mine;
				} else {
					mine.gameObject.SetActive (false);
				}
			}

			Vector3 result = GetPosition(pos);

			transform.position = GridFacade.GridToWorld(result) + GridLayer.BUILDING.ToVector();
			Vector2 v = new Vector2(result.x, result.y);
			bool flip = minesIndex % 2 == 0 ? false : true;
			building = GridFacade.Instance.virtualBuildings.Acquire(Def<BuildingDef>.Get(GOLDMINE_ID), v, flip, true, true, BuildingConfig.Special);
			// Removes the BuildingAnimationPlayer from the acquired building;
			// GoldMineController.host then links the building back to this mine.
			Destroy(building.gameObject.GetComponent<BuildingAnimationPlayer>());
			GoldMineController controller = building.gameObject.GetComponent<GoldMineController>();
			controller.host = this;
		}

		/// <summary>
		/// Bounding box of the buildable edge points, where top is the smallest y and bottom the
		/// largest. It is padded by 4 on the left and top and by 1 on the right and bottom. With no
		/// edge points the results are -4, 1, -4 and 1.
		/// </summary>
		void GetEdges(out float top, out float bottom, out float left, out float right)
		{
			left = 0f;
			right = 0f;
			top = 0f;
			bottom = 0f;

			bool first = true;
			foreach (var point in Session.current.self.buildings.buildableArea.GetEdge())
			{
				if(first)
				{
					left = point.x;
					right = point.x;
					top = point.y;
					bottom = point.y;
					first = false;
				}
				else
				{
					left = point.x < left ? point.x : left;
					right = point.x > right ? point.x : right;
					top = point.y < top ? point.y : top;
					bottom = point.y > bottom ? point.y : bottom;
				}
			}
			left -= 4f;
			right += 1f;
			top -= 4f;
			bottom += 1f;
		}
		#endregion

		public override void OnTapped ()
		{
			if (Session.current.myVisitor != default(Visitor)) {
				DigVisitor (Session.current.myVisitor);
			}
		}

		public override void OnAction (int userId, int count)
		{
			base.OnAction (userId, count);
			var visitor = President.Networking.FriendSocialManager.Instance.GetVisitor (userId);
			if (visitor != default(Visitor)) {
				DigVisitor (visitor);
			}
		}

		void DigVisitor (Visitor visitor)
		{
			VisitorState state = visitor.currentState;
			if (state as VisitorIdle != null) {
				// ゴールドマイン掘り開始
				visitor.stateManager.Enter <VisitorHit> ();
			}
		}

		/// <summary>
		/// The mine and its building go away before a 0.5 s pause; the callback runs 1.5 s after
		/// the box appears.
		/// </summary>
		protected override IEnumerator _OnCompleteAnimation (System.Action callback)
		{
			SoundManager.I.PlaySE ("016_e_goldmine_clear");
			CreateCompleteEffect ();
			currentMine.gameObject.SetActive (false);
			GridFacade.Instance.virtualBuildings.Release(building);
			yield return new WaitForSeconds (0.5f);
			ShowTreasureBox ();
			yield return new WaitForSeconds (1.5f);
			callback ();
		}

		void LateUpdate()
		{
			progressBar.Current = GetTotalCount();
			progressBar.Total = surprise.maxCount;
			progressBar.UpdateProgress();
			// Past half the duration the building's red channel pulses from 0.5 to 1.0, and the
			// pulse quickens with time: at rate 1, spd is 5π radians per second, about 2.5 pulses.
			float rate = elapsed / duration;
			if (rate > 0.5f) {
				float spd = (rate - 0.5f) * Mathf.PI * 2f * 5f;
				float alpha = (Mathf.Sin (blinkTimer) + 1f) / 4f + 0.5f;
				if (building != default(Building)) {
					building.sprite.color = new Color (alpha, 0.5f, 0.5f);
				}
				blinkTimer += Time.deltaTime * spd;
				// Kept within one sine period so the timer does not grow without end.
				blinkTimer %= Mathf.PI*2f;
			}
		}

		void OnDestroy()
		{
			if (building != default(Building)) {
				GridFacade.Instance.virtualBuildings.Release(building);
			}
		}

		protected override bool CanTap()
		{
			VisitorState state = default(VisitorState);
			if (Session.current.myVisitor != default(Visitor)) {
				state = Session.current.myVisitor.currentState;
			}
			if (state as VisitorHit != null) {
				return true;
			}
			return false;
		}

		public void SetSlot(Visitor visitor, out Vector3 slotPos)
		{
			currentMine.SetSlot(visitor, out slotPos);
		}

		public Vector3 GetCenterPosition()
		{
			return center.transform.position;
		}

		private GameObject CreateCompleteEffect()
		{
			GameObject exprosion = Instantiate(Resources.Load("Effects/ef_goldmine_complete")) as GameObject;
			exprosion.transform.parent = GridFacade.Instance.transform;
			exprosion.transform.position = center.transform.position;
			exprosion.transform.rotation = Quaternion.identity;
			return exprosion;
		}

		/// <summary>
		/// The callback runs right away with the set-up instance.
		/// </summary>
		public static void Create(SurpriseModel surprise, Action<SurpriseBase> onComplete)
		{
			SurpriseGoldMine surpriseGoldMine = UnityUtils.Instantiate<SurpriseGoldMine>(Resources.Load("Etc/SurpriseGoldMine"));
			surpriseGoldMine.transform.parent = GridFacade.Instance.transform;
			surpriseGoldMine.Setup(surprise);
			onComplete(surpriseGoldMine);
		}
	}
}
