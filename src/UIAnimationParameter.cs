/*
 * Asset holding optional color, move, scale and rotation tween settings, which Play applies to a
 * given object through iTween. Each enabled part gets its own parameter table. A part can be
 * reversed, which swaps From and To, or made immediate, which uses zero time and delay. When
 * skipHost is given and active, each tween starts from a coroutine on that host two frames later
 * instead of at once. Stop removes all iTween tweens from the object.
 */
using UnityEngine;
using System.Collections;

public class UIAnimationParameter : ScriptableObject
{
	[System.Serializable]
	public class ColorParameter
	{
		public Color From = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
		public Color To = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
		public float Time;
		public float Delay;
		public iTween.EaseType EaseType = iTween.EaseType.linear;
		public bool IgnoreTimeScale;
		public bool Recursively;
	}

	[System.Serializable]
	public class MoveParameter
	{
		public Vector3 From;
		public Vector3 To;
		public float Time;
		public float Delay;
		public iTween.EaseType EaseType = iTween.EaseType.linear;
		public bool IgnoreTimeScale;
	}

	[System.Serializable]
	public class ScaleParameter
	{
		public Vector3 From;
		public Vector3 To;
		public float Time;
		public float Delay;
		public iTween.EaseType EaseType = iTween.EaseType.linear;
		public bool IgnoreTimeScale;
	}

	/// <summary>
	/// Rotation is relative: Amount goes to RotateBy and is negated when reversed.
	/// </summary>
	[System.Serializable]
	public class RotationParameter
	{
		public Vector3 Amount;
		public float Time;
		public float Delay;
		public iTween.EaseType EaseType = iTween.EaseType.linear;
		public bool IgnoreTimeScale;
	}

	public bool EnableColor;
	public ColorParameter Color;

	public bool EnableMove;
	public MoveParameter Move;

	public bool EnableScale;
	public ScaleParameter Scale;

	public bool EnableRotation;
	public RotationParameter Rotation;

	public void Play( GameObject gameObject, float Delay = 0, bool immediate = false, bool reverse = false, MonoBehaviour skipHost = null )
	{
        // Inactive objects are skipped entirely, so no part starts or snaps.
        if( !gameObject.activeInHierarchy ) {
            return;
        }

		if( EnableColor )
		{
			Hashtable colorParams = new Hashtable();
			colorParams[ "from" ] = ( !reverse ? this.Color.From : this.Color.To );
			colorParams[ "to" ] = ( !reverse ? this.Color.To : this.Color.From );
			colorParams[ "time" ] = ( !immediate ? this.Color.Time : 0.0f );
			// The caller's Delay is added to each part's own delay. For example, Color.Delay 0.2
			// with Delay 0.5 waits 0.7 seconds.
			colorParams[ "delay" ] = ( !immediate ? this.Color.Delay + Delay : 0.0f );
			colorParams[ "easeType" ] = this.Color.EaseType;
			colorParams[ "onupdate" ] = "SetColor";
			// Each tweened color is sent to a SetColor method on the target object.
			colorParams[ "onupdatetarget" ] = gameObject;
			colorParams[ "ignoretimescale" ] = this.Color.IgnoreTimeScale;
			// skipHost is a Unity object, so this test is false for a null or destroyed host. The
			// lambda captures colorParams for the deferred start.
			if( skipHost && skipHost.gameObject.activeInHierarchy )
			{
				skipHost.StartCoroutine( AfterFrame( () =>
				{
					iTween.ValueTo( gameObject, colorParams );
				} ) );
			}
			else
			{
				iTween.ValueTo( gameObject, colorParams );
			}
			if( immediate )
			{
				// An immediate play also sends the final color right away, so the object shows it
				// without waiting for the zero-time tween, which may itself be deferred.
				gameObject.SendMessage( "SetColor", colorParams[ "to" ] );
			}
		}

		if( EnableMove )
		{
			Hashtable moveParams = new Hashtable();
			// The start position is set at once. The XOR picks From for a normal play and To for a
			// reversed one, and swaps them when immediate. For example, an immediate forward play
			// sets To now and then tweens to To with zero time.
			gameObject.transform.localPosition = ( ( !reverse ^ immediate ) ? this.Move.From : this.Move.To );
			moveParams[ "position" ] = ( !reverse ? this.Move.To : this.Move.From );
			moveParams[ "islocal" ] = true;
			moveParams[ "time" ] = ( !immediate ? this.Move.Time : 0.0f );
			moveParams[ "delay" ] = ( !immediate ? this.Move.Delay + Delay : 0.0f );
			moveParams[ "easeType" ] = this.Move.EaseType;
			moveParams[ "ignoretimescale" ] = this.Move.IgnoreTimeScale;
			if( skipHost && skipHost.gameObject.activeInHierarchy )
			{
				skipHost.StartCoroutine( AfterFrame( () =>
				{
					iTween.MoveTo( gameObject, moveParams );
				} ) );
			}
			else
			{
				iTween.MoveTo( gameObject, moveParams );
			}
		}

		if( EnableScale )
		{
			Hashtable scaleParams = new Hashtable();
			// Same start-value rule as the move part.
			gameObject.transform.localScale = ( ( !reverse ^ immediate ) ? this.Scale.From : this.Scale.To );
			scaleParams[ "scale" ] = ( !reverse ? this.Scale.To : this.Scale.From );
			scaleParams[ "time" ] = ( !immediate ? this.Scale.Time : 0.0f );
			scaleParams[ "delay" ] = ( !immediate ? this.Scale.Delay + Delay : 0.0f );
			scaleParams[ "easeType" ] = this.Scale.EaseType;
			scaleParams[ "ignoretimescale" ] = this.Scale.IgnoreTimeScale;
			if( skipHost && skipHost.gameObject.activeInHierarchy )
			{
				skipHost.StartCoroutine( AfterFrame( () =>
				{
					iTween.ScaleTo( gameObject, scaleParams );
				} ) );
			}
			else
			{
				iTween.ScaleTo( gameObject, scaleParams );
			}
		}

		if( EnableRotation )
		{
			Hashtable rotationParams = new Hashtable();
			// For example, Amount (0, 0, 0.5) becomes (0, 0, -0.5) when reversed.
			rotationParams[ "amount" ] = ( ( !reverse ? 1 : -1 ) * this.Rotation.Amount );
			rotationParams[ "time" ] = ( !immediate ? this.Rotation.Time : 0.0f );
			rotationParams[ "delay" ] = ( !immediate ? this.Rotation.Delay + Delay : 0.0f );
			rotationParams[ "easeType" ] = this.Rotation.EaseType;
			rotationParams[ "ignoretimescale" ] = this.Rotation.IgnoreTimeScale;
			if( skipHost && skipHost.gameObject.activeInHierarchy )
			{
				skipHost.StartCoroutine( AfterFrame( () =>
				{
					iTween.RotateBy( gameObject, rotationParams );
				} ) );
			}
			else
			{
				iTween.RotateBy( gameObject, rotationParams );
			}
		}
	}

	/// <summary>
	/// Yielding 0 twice lets two frames pass before the action runs. The coroutine runs on
	/// skipHost, so it ends without running the action if the host's object is deactivated or
	/// destroyed first.
	/// </summary>
	IEnumerator AfterFrame( System.Action action )
	{
		yield return 0;
		yield return 0;

		action.Invoke();
	}

	/// <summary>
	/// Stops every iTween tween on the object, not only the ones this asset started.
	/// </summary>
	public void Stop( GameObject gameObject )
	{
		iTween.Stop( gameObject );
	}
}
