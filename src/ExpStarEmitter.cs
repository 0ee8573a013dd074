/*
 * Spawns the star prefab at this position every three seconds from start, parenting each copy
 * beside the emitter.
 */
using UnityEngine;

public class ExpStarEmitter : MonoBehaviour {

    public GameObject star;

	// Use this for initialization
	void Start () {
        InvokeRepeating("InvokeUpdate", 0.0f, 3.0f);
	}
	
	void InvokeUpdate () {
        var obj = Instantiate(star, gameObject.transform.position, Quaternion.identity) as GameObject;
        obj.transform.parent = transform.parent;
	}
}
