using UnityEngine;

/// <summary>
/// Has no behavior of its own; Start and Update are empty.
/// </summary>
public class TroubleRequest : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
}
