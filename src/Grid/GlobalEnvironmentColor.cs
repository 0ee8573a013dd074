/*
 * Pushes the inspector colour into the global shader property every frame, so shaders reading it
 * follow live edits.
 */
#pragma warning disable 0219
#pragma warning disable 0414

using UnityEngine;

namespace President.Grid {
public class GlobalEnvironmentColor : MonoBehaviour {

    [SerializeField]
	private Color m_color;
	
	void Update () 
	{
		Shader.SetGlobalColor("_GlobalEnvironmentColor", m_color);
	}
}

} // President.Grid
