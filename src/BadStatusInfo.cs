/*
 * Keeps a status message over a tracked world object in the UI, and shifts the message text when
 * buttons accompany it. Each frame the target's position, raised 125 units, goes through the grid
 * camera to screen space, then through the UI camera back to world space with z set to 0.
 */
using UnityEngine;
using President;
using President.Grid;
using President.Models;
using President.Views;

public class BadStatusInfo : MonoBehaviour
{
	#region インスペクタ
	// 表示するテキスト
	[SerializeField]
	public TextMesh Message;
	// 開発部ボタン
	[SerializeField]
	public GameObject MoveButton;
	// デコレーションボタン
	[SerializeField]
	public GameObject ShopButton;
	// 修理ボタン
	public GameObject repairButton;
	// 対象追跡用オブジェクト
	public Transform m_followObject;

	#endregion

	//テキストの位置（ボタンあり・なし）
	readonly Vector3[] buttonPosition = new Vector3[]{
		new Vector3(0f, 25f, -1f),
		new Vector3(0f, 0f, -1f),
	};


	/// UnityEngine.MonoBehaviour method.
	private void Update()
	{
		UpdatePosition();
	}

	/// <summary>
	/// 対象追跡用オブジェクトの位置に自身座標を更新.
	/// </summary>
	public void UpdatePosition()
	{
		if (m_followObject)
		{
			var worldPos = this.m_followObject.position + new Vector3(0, 125, 0);
			Vector3 screenPos = GridCamera.Instance.WorldToScreen(worldPos);
			Vector3 uiWorldPos = UICamera.Instance.mainCamera.camera.ScreenToWorldPoint(screenPos);
			uiWorldPos.z = 0;
			this.transform.position = uiWorldPos;
		}
	}

	/// <summary>
	/// テキスト位置をボタンあり仕様に変更もしくは初期の位置に戻す
	/// </summary>
	/// <param name="withButton">ボタンの有無</param>
	public void SetTextPosition(bool withButton)
	{
		// Index 0 raises the text 25 units to make room for the buttons.
		Message.transform.localPosition = buttonPosition[withButton ? 0 : 1];
	}
}
