using President;
using President.Grid;
using President.Models;
using President.Models.Defs;
using UnityEngine;

/// <summary>
/// The produce panel of a building: what the building (at its rank) can produce, a row
/// (ProductTab, Panels/ProductTab) for each item; a row's tap starts its production, or shows
/// the materials that are lacking.
/// </summary>
public class PanelItem : BasicPanel
{
	public BuildingDef m_BuildingRank;
	public GameObject m_Building;

	protected override void OnPanelShowing()
	{
		base.OnPanelShowing();
		foreach (var old in GetComponentsInChildren<ProductTab>(true))
		{
			Destroy(old.gameObject);
		}
		var prefab = Resources.Load("Panels/ProductTab") as GameObject;
		var index = 0;
		foreach (var product in BuildingProductItemDef.Get(m_Building.GetComponent<Building>().buildingModel.buildingParam))
		{
			var tab = UnityUtils.Instantiate(prefab).GetComponent<ProductTab>();
			tab.transform.parent = transform;
			tab.transform.localPosition = new Vector3(0, -120 * index++, 0);
			tab.Init(product);
			tab.ProductAction = Produce;
		}
	}

	private void Produce(BuildingProductItemDef product)
	{
		var user = SingletonBehaviour<GridFacade>.Instance.loginUser;
		var payable = user.IsPayable(product.price);
		if (!payable)
		{
			GameUI.Instance.ShowInsufficient(payable);
			return;
		}
		user.ProduceStart(m_Building.GetComponent<Building>().buildingModel, product);
		Hide();
	}
}
