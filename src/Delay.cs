/*
 * Activates target Time seconds after Start. It runs an iTween value tween from 0 to 0 for that
 * duration and uses its completion callback; up is the required update handler.
 */
using UnityEngine;

public class Delay : MonoBehaviour {
    public GameObject target;
    public float Time = 1;

    void Start() {
        iTween.ValueTo (
            base.gameObject,
            iTween.Hash(
                "from",  0,
                "to",  0,
                "time", Time,
                "onupdate", "up",
                "oncomplete", "comp" ));
    }

    void comp() {
        target.SetActive (true);
    }

    void up(float value) {

    }
}
