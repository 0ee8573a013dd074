/*
 * Shows a building's icon and name, and on Use passes the stored building to OnUse if a handler is
 * set.
 */
using UnityEngine;
using President;
using President.Binders;
using President.ViewModels;
using President.Models;
using static Scroller;

public class ProductUseBuildingTab : MonoBehaviour
{
	[SerializeField]
	private tk2dSprite BuildingImage;
	[SerializeField]
	private TextMesh BuildingName;
	private BuildingModel building;

	public BuildingModel Building {
		set {
			// The setter reads value.def straight away, so it expects a non-null building.
			BuildingImage.SetSprite(value.def.icon);
			BuildingName.SetText(value.def.name);
			building = value;
		}
	}

	public System.Action<BuildingModel> OnUse;

	private void Use() {
		if( null != OnUse ) OnUse(building);
	}
}
