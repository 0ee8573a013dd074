/*
 * Slides a single list in from, and out to, 800 units above its resting local position over half a
 * second. The resting position is recorded on the first Show or Hide.
 */
using UnityEngine;

public class BattleList : BattleMiniPanel
{
	#region Private Unity Properties
	[SerializeField]
	private GameObject List;
	#endregion

	#region Private Membars
	private Vector3 listPos;
	private bool initialized;
	#endregion

	#region Private Method
	private void Init()
	{
		listPos = List.transform.localPosition;
		initialized = true;
	}
	#endregion

	#region Public Method
	public override void Show()
	{
		if (!initialized)
		{
			Init();
		}
		iTween.Stop(List);
		ResetPosition();
		List.transform.localPosition = listPos + new Vector3(0, 800);
		iTween.MoveTo(List, iTween.Hash("position", listPos, "time", 0.5f, "islocal", true));
	}

	public override void Hide()
	{
		if (!initialized)
		{
			Init();
		}
		iTween.Stop(List);
		// Hide starts from rest, so an interrupted Show does not shorten the exit.
		ResetPosition();
		iTween.MoveTo(List, iTween.Hash("position", listPos + new Vector3(0, 800), "time", 0.5f, "islocal", true));
	}

	private void ResetPosition()
	{
		List.transform.localPosition = listPos;
	}
	#endregion
}
