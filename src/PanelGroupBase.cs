/*
 * Base for panel groups; Visible is true only when the GameObject is active in the hierarchy.
 */
using UnityEngine;

public abstract class PanelGroupBase : MonoBehaviour
{
    public bool Visible { get { return gameObject.activeInHierarchy; } }

	//============================================================================
	// Constructor
	//============================================================================
	protected PanelGroupBase()
	{
	}
}
