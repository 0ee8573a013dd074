/*
 * Shows up to four arrow buttons around the player's current area, one for each grid-adjacent
 * opened neighbor, and handles presses on them. SetUp computes the four anchor points and creates
 * the buttons once. RefreshAreaArrowButton calls SetUp, hides every arrow, then enables and fills
 * the slots that have a neighbor. One slot index ties together m_basePositions, m_directionButtons
 * and m_areaIds, and a zero id marks an empty slot. Pressing an unlocked arrow starts the move to
 * that area, and pressing a locked one confirms and pays to release it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using President;
using President.App;
using President.Grid;
using President.Models;
using President.Models.Defs;
using UnityEngine;

public class AreaDirectionArrowTab : MonoBehaviour
{
	[SerializeField]
	protected GameObject buttonRoot;
	[SerializeField]
	protected GameObject arrowButton;

	private Vector3[] m_basePositions = new Vector3[4];

	private GameObject[] m_directionButtons = new GameObject[4];

	/// <summary>
	/// Neighbor area id for each slot. 0 means no target, and both press handlers ignore ids that
	/// are not positive.
	/// </summary>
	private int[] m_areaIds = new int[4];

	private int m_visitAreaId;
	/// <summary>
	/// Grid cells between the edge of the area's expandable rectangle and each arrow anchor.
	/// </summary>
	private int distance = 3;

	/// <summary>
	/// 今回訪れる予定のエリアID
	/// </summary>
	public int visitAreaId
	{
		get { return m_visitAreaId; }
		set { m_visitAreaId = value; }
	}

	/// <summary>
	/// 現在のエリアから移動可能なボタンを再設置
	/// </summary>
	public void RefreshAreaArrowButton()
	{
		SetUp();

		visitAreaId = 0;
		// A fresh array, so slots left unfilled below stay 0 and cannot be pressed.
		m_areaIds = new int[4];

		for (int i = 0; i < m_directionButtons.Length; ++i)
		{
			if (m_directionButtons[i] != null)
			{
				m_directionButtons[i].transform.position = m_basePositions[i];
				m_directionButtons[i].gameObject.SetActiveWeak(false);
			}
		}

		UserModel user = Session.current.self;

		List<AreaDef> neighborings = user.area.def.GetNeighborings().ToList();
		var area = user.area.def;

		foreach (AreaDef neighboring in neighborings.Where(n => n.IsOpened()))
		{
			var target = neighboring;

			// 現在のエリアなら飛ばす
			if (area.id == target.id)
			{
				continue;
			}

			// Only neighbors one cell away along a single axis get a slot. With the current area
			// at (2,2) and the target at (2,3), px is 0 and py is 1, giving slot 3. Diagonal or
			// farther deltas are skipped.
			int px = target.x - area.x;
			int py = target.y - area.y;
			int pos;

			// 方向が一致したとき
			if (px == 0 && py == 1)
			{
				pos = 3;
			}
			else if (px == 0 && py == -1)
			{
				pos = 0;
			}
			else if (px == 1 && py == 0)
			{
				pos = 1;
			}
			else if (px == -1 && py == 0)
			{
				pos = 2;
			}
			else
			{
				continue;
			}

			m_areaIds[pos] = target.id;
			m_directionButtons[pos].gameObject.SetActiveWeak(true);
			// The target counts as locked when the session has no area with that def id owned by
			// this user.
			var area1 = Session.current.areas.FirstOrDefault(aa => aa.def.id == target.id && user.id == aa.userId);
			SetArea(m_directionButtons[pos].gameObject, target, area1 == null);
		}
	}

	/// <summary>
	/// ボタンのセットアップ
	/// </summary>
	public void SetUp()
	{
		// Anchors sit distance cells outside the middle of each side of maxSize. For example, x
		// 10, width 20 and y 5 give the Up anchor column 10 + 10 + 1 = 21 and row 5 - 3 = 2.
		var expandableArea = Session.current.self.area.def.maxSize;

		m_basePositions[(int)AreaDef.Direction.Up] = GridFacade.GridToWorld(new Vector2(expandableArea.x + expandableArea.width / 2 + 1, expandableArea.y - distance));
		m_basePositions[(int)AreaDef.Direction.Left] = GridFacade.GridToWorld(new Vector2(expandableArea.x - distance, expandableArea.y + expandableArea.height / 2 + 1));
		m_basePositions[(int)AreaDef.Direction.Right] = GridFacade.GridToWorld(new Vector2(expandableArea.maxX + distance, expandableArea.y + expandableArea.height / 2 + 1));
		m_basePositions[(int)AreaDef.Direction.Down] = GridFacade.GridToWorld(new Vector2(expandableArea.x + expandableArea.width / 2 + 1, expandableArea.maxY + distance));

		for (int i = 0; i < m_directionButtons.Length; i++)
		{
			// Buttons are built once and reused across refreshes. Later calls only recompute the
			// anchors, which the refresh then applies to the buttons.
			if (m_directionButtons[i] == null)
			{
				m_directionButtons[i] = CreateButton(i);
			}
		}
	}

	private GameObject CreateButton(int arrowPos)
	{
		GameObject clone = (GameObject)GameObject.Instantiate(arrowButton.gameObject);
		clone.transform.parent = buttonRoot.transform;
		clone.transform.localScale = Vector3.one;
		clone.transform.position = m_basePositions[arrowPos];

		// 矢印の方向を揃える
		var arrow = clone.transform.FindChild("ArrowImage").GetComponent<tk2dSprite>();
		// The slot index is read as an AreaDef.Direction, so it must match the indexing of
		// m_basePositions in SetUp.
		switch ((AreaDef.Direction)arrowPos)
		{
			case AreaDef.Direction.Up:
				// なにもしない
				break;
			case AreaDef.Direction.Right:
				arrow.FlipX = true;
				break;
			case AreaDef.Direction.Left:
				arrow.SetSprite("CB_UI_Icon_ExpansionArrow01_A_001");
				break;
			case AreaDef.Direction.Down:
				arrow.SetSprite("CB_UI_Icon_ExpansionArrow01_A_001");
				arrow.FlipX = true;
				break;
			default:
				break;
		}

		// The clone stays hidden until a refresh finds a neighbor for its slot. Its arrow image
		// ping-pongs toward 1.2 scale in half-second legs.
		clone.SetActiveWeak(false);
		// アクションタブ登場時にアニメーションする
		iTween.ScaleTo(arrow.gameObject, iTween.Hash(
			"scale", Vector3.one * 1.2f,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeOutQuad,
			"looptype", iTween.LoopType.pingPong
		));

		return clone;
	}

	/// <summary>
	/// 候補のエリア情報をセットする
	/// </summary>
	public void SetArea(GameObject button, AreaDef def, bool isLocked)
	{
		//解放 or 未解放でボタンの有効化・無効化
		button.transform.FindChild("LockedButton").gameObject.SetActiveWeak(isLocked);
		button.transform.FindChild("ArrowButton").gameObject.SetActiveWeak(!isLocked);

		// エリアのロゴを設定
		tk2dSprite icon = button.transform.FindChild("ArrowImage").FindChild("LogoImage").GetComponent<tk2dSprite>();
		icon.SetSprite(def.logoImage);
		// 未解放エリアならグレーにする
		icon.color = isLocked == false ? Color.white : Color.gray;
	}

	public void hide()
	{
		// すべて非表示にする
		foreach (var arrow in m_directionButtons.Where(t => t != null))
		{
			arrow.gameObject.SetActiveWeak(false);
		}
	}

	protected void OnAreaArrowButton(Button param)
	{
		// The pressed control is a child of a direction button, so its parent identifies the slot.
		GameObject parent = param.transform.parent.gameObject;

		// 当てはまっているものを探して遷移する
		for (int i = 0; i < m_directionButtons.Length; ++i)
		{
			if (m_directionButtons[i] != null && parent == m_directionButtons[i])
			{
				if (m_areaIds[i] > 0)
				{
					m_visitAreaId = m_areaIds[i];
					Main.Instance.ChangeAreaStart(m_areaIds[i]);
				}
			}
		}
	}

	/// <summary>
	/// 未解放ボタンを叩いた時の処理
	/// </summary>
	protected void OnLockedAreaArrowButton(Button param)
	{
		GameObject parent = param.transform.parent.gameObject;
		// 当てはまっているものを探して遷移する
		for (int i = 0; i < m_directionButtons.Length; ++i)
		{
			if (m_directionButtons[i] != null && parent == m_directionButtons[i])
			{
				if (m_areaIds[i] > 0)
				{
					// 順序崩壊防止のため、押せなくする
					param.gameObject.SetActive(false);
					m_visitAreaId = m_areaIds[i];

					//エリアDEF
					AreaDef areaDef = Def<AreaDef>.Get(m_visitAreaId);
					// The button is reactivated when the popup reports failure or when the price
					// cannot be paid. After a successful release it stays inactive.
					Action onFailure = () =>
					{
						param.gameObject.SetActive(true);
					};
					// ポップアップを開く
					GameUI.Instance.ConfirmAreaRelease(areaDef, () =>
					{
						// 解放費用算定
						PriceModel price = new PriceModel(0, 0, areaDef.point);

						// 支払えるかの判定
						var payable = Session.current.user.IsPayable(price);
						// Nothing is released or sent unless the current user can pay a price
						// built from the area's point value.
						if (payable)
						{
							// The release is applied locally and Flush then sends the queued
							// action. The effect is parented under the direction button at its
							// origin.
							Session.current.user.AreaRelease(areaDef);
							// 解放アクション送信
							ActionSender.Instance.Flush();

							// ポイント消費! エフェクト
							var pointObj = (GameObject)GameObject.Instantiate(Resources.Load("Effects/CB_UI_FX_Diamond01_A_001"));
							pointObj.transform.parent = param.transform.parent;
							pointObj.transform.localPosition = Vector3.zero;
							pointObj.transform.localRotation = Quaternion.identity;
							pointObj.transform.localScale = Vector3.one;
						}
						else
						{
							// 足りない場合
							GameUI.Instance.ShowInsufficient(payable);
							param.gameObject.SetActive(true);
						}
					}, onFailure);
				}
			}
		}
	}
}
