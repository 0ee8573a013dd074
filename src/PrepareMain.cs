/*
 * Creates the fade overlay as a child of this object, fully faded out, and then starts loading the
 * Main scene additively.
 */
using UnityEngine;

namespace President
{
public class PrepareMain : MonoBehaviour
{
	protected void Awake()
	{
		  //ここでfadeでも作っておくしかない？
		  GameObject fadeObject = GameObject.Instantiate(Resources.Load("Common/Fade")) as GameObject;
		  Fade fade = fadeObject.GetComponent<Fade>();
		  fade.name = "Fade";
		  fade.transform.parent = this.transform;
		  fade.transform.localPosition = Vector3.zero;
		  fade.transform.localRotation = Quaternion.identity;
		  fade.transform.localScale = Vector3.one;
		  // Starting fully faded out hides the screen until a later fade-in.
		  fade.OutImmediate ();
	}
	
	protected void Start()
	{
		  Application.LoadLevelAdditiveAsync("Main");
	}
}
}
