/*
 * Makes a tk2d sprite pulse by running a looping ping-pong iTween value between 1 and 0 each time
 * the component is enabled. valueupdate writes each tweened value into the sprite color's alpha.
 */
using UnityEngine;

public class Blink : MonoBehaviour {
    public float	Time = 2.0f;

    public void OnEnable() {
        var sprite = GetComponent< tk2dBaseSprite >();
		var animation = GetComponent< iTween >();

        // The tween is skipped when the object already has an iTween component or has no tk2d
        // sprite.
        if( sprite !=  null && animation == null ) {
            iTween.ValueTo(
                base.gameObject,
                iTween.Hash("from", 1,
                            "to", 0,
                            "onupdate", "valueupdate" ,
                            "time", Time,
                            "looptype", iTween.LoopType.pingPong ));
        }
    }

    void valueupdate(float value) {
        var color = GetComponent<tk2dBaseSprite>().color;
        color.a = value;
        GetComponent<tk2dBaseSprite>().color = color;
    }
}
