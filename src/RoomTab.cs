/*
 * A scroll list entry for a room: OnRoom passes its area to RoomAction. It squeezes itself
 * horizontally when scrolling starts and restores its width when scrolling ends.
 */
using UnityEngine;
using System;
using static Scroller;


public class RoomTab : ScrollObject
{
    public UIAnimationParameter Animation;

    public TextMesh TextName;
    public TextMesh TextMenbers;
	public Action< President.Models.MultiAreaModel > RoomAction = null;


    public President.Models.MultiAreaModel multiArea = null;

    private void OnRoom()
    {
		// Does nothing unless both the callback and the area are set.
		if( RoomAction != null && multiArea != null )
		{
			RoomAction( multiArea );
		}
    }

    public override void ScrollStart()
    {
        // The x scale follows sin(value), easing from 1 at π/2 to about 0.87 at π/3.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", Mathf.PI / 2, "to", Mathf.PI / 3, "time", 0.5, "easeType", iTween.EaseType.easeOutBack, "onUpdate", "ScrollStartValueTo"));
    }

    public void ScrollStartValueTo(float value)
    {
        var s = transform.localScale;
        s.x = Mathf.Sin(value);
        transform.localScale = s;
    }
    public override void ScrollFinish()
    {
        // Stops the start tween first so that it cannot overwrite the restore.
        iTween.Stop(gameObject);
        iTween.ScaleTo(gameObject, iTween.Hash("x", 1, "time", 0.7));
    }

    public override void Scrolling()
    {
    }

    void Start()
    {
        Animation.Play(gameObject);
    }
}
