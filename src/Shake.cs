/*
 * Shakes the object's position by X and Y once, after Delay seconds, when it starts.
 */
using UnityEngine;

public class Shake : MonoBehaviour {
	public float Delay;
    public float X=20;
    public float Y=20;
    void Start() {
        iTween.ShakePosition(base.gameObject , iTween.Hash("x" , X , "y" , Y , "delay", Delay )  );
    }
}
