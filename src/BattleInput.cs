/*
 * Slides three UI groups in and out. On first use their resting local positions are recorded. Show
 * jumps each group 800 units off screen and tweens it home over half a second. Hide snaps each
 * group home and tweens it back out.
 */
using UnityEngine;

public class BattleInput : BattleMiniPanel
{
	#region Private Unity Properties
	[SerializeField]
	private GameObject BackButton;
	[SerializeField]
	private GameObject Display;
	[SerializeField]
	private GameObject Buttons;
	#endregion

	#region Private Membars
	private Vector3 backButtonPos;
	private Vector3 displayPos;
	private Vector3 buttonsPos;
	private bool initialized;
	#endregion

	#region Private Method
	/// <summary>
	/// Runs lazily from Show or Hide, so the groups must be at their resting positions the first
	/// time either one runs.
	/// </summary>
	private void Init()
	{
		backButtonPos = BackButton.transform.localPosition;
		displayPos = Display.transform.localPosition;
		buttonsPos = Buttons.transform.localPosition;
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
		// Stops tweens still running from an earlier Show or Hide, so they do not fight over the
		// positions.
		iTween.Stop(BackButton);
		iTween.Stop(Display);
		iTween.Stop(Buttons);
		BackButton.transform.localPosition = backButtonPos + new Vector3(-800, 0);
		iTween.MoveTo(BackButton, iTween.Hash("position", backButtonPos, "time", 0.5f, "islocal", true));
		Display.transform.localPosition = displayPos + new Vector3(0, 800);
		iTween.MoveTo(Display, iTween.Hash("position", displayPos, "time", 0.5f, "islocal", true));
		Buttons.transform.localPosition = buttonsPos + new Vector3(0, -800);
		iTween.MoveTo(Buttons, iTween.Hash("position", buttonsPos, "time", 0.5f, "islocal", true));
	}

	public override void Hide()
	{
		if (!initialized)
		{
			Init();
		}
		iTween.Stop(BackButton);
		iTween.Stop(Display);
		iTween.Stop(Buttons);
		// Starting from rest keeps the exit path the same even if a Show tween was cut short.
		ResetPosition();
		iTween.MoveTo(BackButton, iTween.Hash("position", backButtonPos + new Vector3(-800, 0), "time", 0.5f, "islocal", true));
		iTween.MoveTo(Display, iTween.Hash("position", displayPos + new Vector3(0, 800), "time", 0.5f, "islocal", true));
		iTween.MoveTo(Buttons, iTween.Hash("position", buttonsPos +new Vector3(0, -800), "time", 0.5f, "islocal", true));
	}

	private void ResetPosition()
	{
		BackButton.transform.localPosition = backButtonPos;
		Display.transform.localPosition = displayPos;
		Buttons.transform.localPosition = buttonsPos;
	}
	#endregion
}
