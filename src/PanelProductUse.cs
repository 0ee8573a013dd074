/*
 * Lets the player apply a product item to a building. On showing, it lists every placed building
 * whose promotion definition includes the item held in ProductTab, adding one tab per building to
 * a scroller. Choosing a tab, or going back, hides the panel. Only then does the main state
 * machine move to the building upgrade or product depot state.
 */
using System.Collections.Generic;
using UnityEngine;
using President.Views;
using President.Tweening;
using President.ViewModels;
using President.Binders;
using President.App.MainStates;
using President.Models;
using President.Models.Defs;
using President.App;
using President.Grid;

/// <summary>
/// PanelProductUseのクラス定義
/// </summary>
[IgnoreWhenNotReady]
[UnselectGrid]
public class PanelProductUse : Panel {

    [SerializeField]
    private ProductStorageTab ProductTab;

    [SerializeField]
    private Scroller BuildingList;

    [SerializeField]
    private float BuildingTabSize = 150f;

    [SerializeField]
    private ProductUseBuildingTab BuildingTabPrefab;

    /// <summary>
    /// Stored in the product tab, so it must be set before the panel shows; OnPanelShowing reads
    /// its Item.id.
    /// </summary>
    public ItemModel UseItem
    {
        get
        {
            return ProductTab.Data;
        }
        set
        {
            ProductTab.Data = value;
        }
    }


    protected override void OnPanelShowing()
    {
        var item = UseItem;
        var list = new List<BuildingModel>();
        foreach (var building in GridFacade.Instance.buildings)
        {
            var promotionDef = BuildingPromotionDef.Get(building.buildingModel);
            // Buildings without a definition, or whose definition lists no items, are skipped.
            if (promotionDef == null)
            {
                continue;
            }
            if (promotionDef.items == null)
            {
                continue;
            }
            if (promotionDef.items.Count == 0)
            {
                continue;
            }
            foreach (var pi in promotionDef.items)
            {
                if (pi.item.id == item.Item.id)
                {
                    list.Add(building.buildingModel);
                    // break stops at the first match, so each building is added at most once.
                    break;
                }
            }
        }
        foreach (var building in list)
        {
            var tab = BuildingList.AddObject<ProductUseBuildingTab>(BuildingTabPrefab.gameObject, BuildingTabSize, Vector3.zero);
            tab.Building = building;
            tab.OnUse = OnUse;
        }
    }

    void OnUse(BuildingModel building)
    {
        // The state change runs on PanelHided, after the panel is gone, and the upgrade state is
        // set up with the chosen building.
        PanelHided += () => President.StateExtensions.State<President.App.Main>(President.SingletonBehaviour<President.App.Main>.Instance).Enter<President.App.MainStates.BuildingUpgradeState>(p => p.SetUp(building));
        Hide();
    }

    void Back()
    {
        PanelHided += () => President.StateExtensions.State<President.App.Main>(President.SingletonBehaviour<President.App.Main>.Instance).Enter<President.App.MainStates.ProductDepotState>();
        Hide();
    }

    void Close()
    {
        Hide();
    }
}
