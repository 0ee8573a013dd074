using UnityEngine;

public class ParticleDelete : MonoBehaviour 
{
	private ParticleSystem ps;
	
	// Use this for initialization
	void Start () 
	{
		// Needs a ParticleSystem on the same object; the object is destroyed once that system
		// stops playing.
		ps = GetComponent<ParticleSystem>() ;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(ps.isPlaying)
		{
			return;
		}
		
		Destroy(this.gameObject);
	}
}
