/*
 * A write-only Data property that hands a mission reward view model to this object's binding
 * context.
 */
using UnityEngine;
using President.Binders;
using President.Models;
using President.ViewModels;

public class MissionRewardTab : MonoBehaviour
{
	public MissionRewardViewModel Data
	{
		set
		{
			GetComponent<BindingContext>().SetViewModel(value);
		}
	}
}
