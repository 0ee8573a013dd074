/*
 * Hands a mission condition view model to this object's binding context.
 */
using UnityEngine;
using President.Binders;
using President.ViewModels;

public class MissionConditionTab : MonoBehaviour
{
	public void SetData(MissionConditionViewModel data)
	{
		GetComponent<BindingContext>().SetViewModel(data);
	}
}
