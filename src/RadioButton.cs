using UnityEngine;


// メソッドに送るのは 0 ～ で
public class RadioButton : ButtonToggle {
	public System.Action<RadioButton> OnActive;

	/// <summary>
	/// The label of the button, shown by every TextMesh under it (its on and its off look).
	/// </summary>
	public string ButtonName
	{
		set
		{
			foreach( var text in GetComponentsInChildren<TextMesh>( true ) ) text.SetText( value );
		}
	}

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
		if( OnAnimation != null && Toggle ) OnAnimation.Play( Base ?? gameObject , Delay : 0f );
		if( OffAnimation != null && !Toggle ) OffAnimation.Play( Base ?? gameObject , Delay : 0f );
	}
}
