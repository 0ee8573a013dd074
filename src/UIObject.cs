/*
 * Opens and closes a UI object by playing its open or close UIAnimationParameter and by enabling
 * or disabling every BoxCollider beneath it, inactive ones included. m_isOpened tracks the state,
 * so a repeated Open or Close does nothing unless immediate is set. When opening, ModifyButton is
 * disabled and grayed in a multi session. ReAnimation stops the current animation and switches
 * direction without the state check.
 */
using UnityEngine;
using President.Models;

public class UIObject : MonoBehaviour
{
	public UIAnimationParameter	OpenAnimation;
	public UIAnimationParameter	CloseAnimation;
	public float Delay;
	public Button ModifyButton;

	[SerializeField]
	bool m_isOpened = true;

	public bool isOpened
	{
		get{ return this.m_isOpened; }
	}
	
	public void Open( bool immediate = false )
	{
		// immediate forces a replay even when the object is already open.
		if( this.m_isOpened && !immediate ) return;

		this.m_isOpened = true;

		if( this.OpenAnimation != null )
		{
			//マルチターンかどうか
			if ( ModifyButton != null )
			{
				if ( Session.current.isMulti )
				{
					this.ModifyButton.SetEnable( false );
					this.ModifyButton.SetColor( Color.gray );
				}
				else
				{
					this.ModifyButton.SetEnable( true );
					this.ModifyButton.SetColor( Color.white );
				}
			}

			OpenAnimation.Stop (this.gameObject);
			// This component is passed as skipHost, so while it is active the tweens start two
			// frames after this call.
			OpenAnimation.Play( base.gameObject, this.Delay, immediate, false, this );
		}

		// Colliders switch at once and do not wait for the animation.
		SetColider( true );
	}

	public virtual void Close( bool immediate = false)
	{
		if( !this.m_isOpened && !immediate ) return;

		this.m_isOpened = false;

		if( this.CloseAnimation != null )
		{
			CloseAnimation.Stop (this.gameObject);
			CloseAnimation.Play( base.gameObject, this.Delay, immediate, false, this );
		}

		SetColider( false );
	}

	protected void SetColor( Color color )
	{
		if ( ModifyButton != null )
		{
			this.ModifyButton.SetColor( color );
		}
	}

	private void SetColider( bool enable )
	{
		BoxCollider[] boxList = gameObject.GetComponentsInChildren<BoxCollider> ( true );

		foreach( BoxCollider box in boxList )
		{
			box.enabled = enable;
		}
	}
	
	public virtual void ReAnimation( bool open, bool immediate = false )
	{
		//途中で閉じるorあけるにした場合	
		if( this.isOpened == true )
		{
			OpenAnimation.Stop (this.gameObject);
		}
		else
		{
			CloseAnimation.Stop (this.gameObject);
		}

		this.m_isOpened = open;
		
		if( open )
		{
			OpenAnimation.Play( base.gameObject, this.Delay, immediate, false, this );
		}
		else
		{
			CloseAnimation.Play( base.gameObject, this.Delay, immediate, false, this );
		}
	}
}
