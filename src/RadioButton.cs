using UnityEngine;


// メソッドに送るのは 0 ～ で
public class RadioButton : ButtonToggle {
	public System.Action<RadioButton> OnActive;

	/// <summary>
	/// Clicking a button that is already on does nothing. OnActive fires only when a button turns
	/// on.
	/// </summary>
	public override void OnClick(GameObject sender)
	{
		// ラジオボタンは onとoff切り替えが出来ない
		if( Toggle ) return;

		base.OnClick (sender);

		if (OnActive != null)
		{
			OnActive(this);
		}
	}

	protected override void StateChange( GameObject sender = null )
	{
		if( ButtonOn != null ) ButtonOn.SetActive( Toggle );
		if( ButtonOff != null ) ButtonOff.SetActive( !Toggle );
		// On and off animations always restart from time 0.
		if( OnAnimation != null && Toggle ) OnAnimation.Play( Base ?? gameObject , AnimationStart : 0f );
		if( OffAnimation != null && !Toggle ) OffAnimation.Play( Base ?? gameObject , AnimationStart : 0f );
	}
}
