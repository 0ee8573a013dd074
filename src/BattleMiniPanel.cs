/*
 * Contract for battle sub-panels that are animated in and out.
 */
using UnityEngine;

public abstract class BattleMiniPanel : MonoBehaviour
{
	#region Public Method
	public abstract void Show();
	public abstract void Hide();
	#endregion
}
