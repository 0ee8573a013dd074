/*
 * List entry holding a BuildingModel. OnUse passes that model to UseAction if set. Scroll start
 * squeezes the X scale and scroll finish restores it.
 */
using UnityEngine;
using System;
using President.Models;
using President;

public class UseItemTab : Scroller.ScrollObject
{
	public tk2dSprite Image;
	public UIAnimationParameter Animation;

	public Action<BuildingModel> UseAction;

	private BuildingModel _data;
	public BuildingModel Data
	{
		get{
			return _data;
		}
		set{
			_data= value;
		}
	}

	private void OnUse()
	{
		if (UseAction != null) {
			UseAction(Data);
		}
	}

	public override void ScrollStart()
	{
		// Tweens an angle from 90° to 60° with overshoot. ScrollStartValueTo maps it to an X scale
		// of sin, from 1 down to about 0.87.
		iTween.ValueTo (gameObject, iTween.Hash(
			"from", Mathf.Deg2Rad * 90, "to", Mathf.Deg2Rad * 60, "time", 0.5,
			"easeType", iTween.EaseType.easeOutBack, "onUpdate", "ScrollStartValueTo"
			) );
	}

	/// <summary>
	/// iTween calls this by name through onUpdate, so the name must stay matched.
	/// </summary>
	public void ScrollStartValueTo(float value)
	{
		Vector3 scale = transform.localScale;
		scale.x = Mathf.Sin (value);
		transform.localScale = scale;
	}

	public override void ScrollFinish()
	{
		// Stops the running squeeze tween before scaling X back to 1 over 0.7 seconds.
		iTween.Stop (gameObject);
		iTween.ScaleTo (gameObject, iTween.Hash(
			"x", 1, "time", 0.7
			));
	}

	public override void Scrolling()
	{

	}

	void Start()
	{
		Animation.Play(gameObject);
	}

}
