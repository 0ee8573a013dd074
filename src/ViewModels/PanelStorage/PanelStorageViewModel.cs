/*
 * A view model for a storage panel with three tabs: stored buildings, items and event items.
 * GetItemView chooses the entries for the current tab. For buildings it also filters, searches and
 * sorts them using the settings in Session.current. ResetItems then splits the result into rows of
 * ContainerViewModels that the grid binds to. The constructor subscribes to the user's storage and
 * item events, and Dispose removes those handlers, so each instance must be disposed. Take, sell,
 * convert and expand actions are raised as events for other code to carry out; the panel itself
 * keeps only the selection, the take-out/sell menu mode and a pending coin effect.
 */
using Message;
using President.App;
using President.Models;
using President.Views;
using PlayerPrefsModel = President.Models.PlayerPrefsModel;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace President.ViewModels.PanelStorage
{

public class PanelStorageViewModel : BasicViewModel {

    protected List<ViewModel> items { get { return m_items; } }

    /// <summary>
    /// Uses viewsCount, which is the number of entries before row padding, so an empty tab reports
    /// true even though ResetItems still builds one empty row.
    /// </summary>
    public virtual bool hasNotItem { get { return viewsCount <= 0; } }

    /// <summary>
    /// This and isStorageSearchEmpty check only the unfiltered storage count, not viewsCount, and
    /// both are false on the item tabs.
    /// </summary>
    public bool isStorageEmpty { get { return s_tabType == TabType.BUILDING && !(m_user.storageBuildings.GetCount () > 0); } }
    public bool isStorageSearchEmpty { get { return s_tabType == TabType.BUILDING && (m_user.storageBuildings.GetCount () > 0); } }

    public bool isStorage { get { return s_tabType == TabType.BUILDING; } }
    public bool isItem { get { return s_tabType == TabType.ITEM; } }
    public bool isEventItem { get { return s_tabType == TabType.EVENT_ITEM; } }

    /// <summary>
    /// Matches capacity, which returns an empty string for the event item tab.
    /// </summary>
    public bool hasCapacity { get { return s_tabType != TabType.EVENT_ITEM; } }

    /// <summary>
    /// The building tab places the scroll view 40 units lower on y than the item tabs do.
    /// </summary>
    public Vector3 getScrollLocalPosition { get { return isStorage ? new Vector3 (-114.5f, -42.2f, 0) : new Vector3 (-114.5f, -2.2f, 0); } }

    public bool isTakeoutMenu { get { return m_menuType == MenuType.TAKEOUT; } }
    public bool isSellMenu { get { return m_menuType == MenuType.SELL; } }

    /// <summary>
    /// Picking any entry, or clearing the selection, also drops back to take-out mode, so an open
    /// sell menu closes when the selection changes.
    /// </summary>
    public ViewModel selectedItem {
        get { return m_selected; }
        set {
            m_selected = value;
            m_menuType = MenuType.TAKEOUT;
            SetDirty ();
        }
    }

    /// <summary>
    /// The getter returns the pending amount and resets it to zero. For example, after
    /// OnSellExecute stores 500, the first read returns 500 and the next returns 0, so the effect
    /// is consumed once per sale.
    /// </summary>
    public int coinEffect {
        get {
            int result = m_coinEffect;
            m_coinEffect = 0;
            return result;			
        }
        set {
            m_coinEffect = value;
        }
    }

    /// <summary>
    /// Formats stored count over capacity, for example 12 buildings in a 50-slot storage gives
    /// "12/50".
    /// </summary>
    public string capacity {
        get {
            if (s_tabType == TabType.BUILDING)
                return string.Format ("{0}/{1}", m_user.storageBuildings.GetCount (), m_user.storageBuildings.capacity);
            else if (s_tabType == TabType.ITEM)
                return string.Format ("{0}/{1}", m_user.items.GetCount (), m_user.items.capacity);
            else
                return string.Empty;
        }
    }

    public bool isMulti { get { return Session.current.isMulti; } }

    /// <summary>
    /// Maps the session's order type to a localized label; a value with no case gives an empty
    /// string.
    /// </summary>
    public string orderText { 
        get {
            string text = string.Empty;
            switch(Session.current.orderSelectType){
            case OrderSelectViewModel.OrderSelectType.DEFAULT:
                text = GameString.GetString(Common_msg.ORDER_DEFAULT);
                break;
            case OrderSelectViewModel.OrderSelectType.LEVEL:
                text = GameString.GetString(Common_msg.ORDER_LEVEL);
                break;
            case OrderSelectViewModel.OrderSelectType.NAME:
                text = GameString.GetString(Common_msg.ORDER_NAME);
                break;
            case OrderSelectViewModel.OrderSelectType.SR:
                text = GameString.GetString(Common_msg.ORDER_SR);
                break;
            case OrderSelectViewModel.OrderSelectType.UPDATE:
                text = GameString.GetString(Common_msg.ORDER_UPDATE);
                break;
            }
            return text;
        }
    }

    /// <summary>
    /// Same pattern for the filter type; an unmatched value leaves the label empty.
    /// </summary>
    public string fillterText { 
        get { 
            string text = string.Empty;
            switch(Session.current.fillterType){
            case FillterSelectViewModel.FillterSelectType.ALL:
                text = GameString.GetString(Common_msg.FILLTER_ALL);
                break;
            case FillterSelectViewModel.FillterSelectType.COMMERCE:
                text = GameString.GetString(Common_msg.FILLTER_COMMERCE);
                break;
            case FillterSelectViewModel.FillterSelectType.ELECTRICITY_WATER:
                text = GameString.GetString(Common_msg.FILLTER_ELECTRICITY_WATER);
                break;
            case FillterSelectViewModel.FillterSelectType.HOUSE:
                text = GameString.GetString(Common_msg.FILLTER_HOUSE);
                break;
            case FillterSelectViewModel.FillterSelectType.OTHER:
                text = GameString.GetString(Common_msg.FILLTER_OTHER);
                break;
            case FillterSelectViewModel.FillterSelectType.PARK:
                text = GameString.GetString(Common_msg.FILLTER_PARK);
                break;
            case FillterSelectViewModel.FillterSelectType.PREVENTION:
                text = GameString.GetString(Common_msg.FILLTER_PREVENTION);
                break;
            case FillterSelectViewModel.FillterSelectType.PRODUCTION:
                text = GameString.GetString(Common_msg.FILLTER_PRODUCTION);
                break;
            case FillterSelectViewModel.FillterSelectType.PUBLIC:
                text = GameString.GetString(Common_msg.FILLTER_PUBLIC);
                break;
            case FillterSelectViewModel.FillterSelectType.ROAD_RAILWAY:
                text = GameString.GetString(Common_msg.FILLTER_ROAD_RAILWAY);
                break;
            }
            return text;
        }
    }

    /// <summary>
    /// Any value other than DESC is shown as ascending.
    /// </summary>
    public string orderSortText {
        get {
            if (Session.current.orderSortType == OrderSortType.DESC) {
                return GameString.GetString(Common_msg.ORDER_DESC);
            } else {
                return GameString.GetString(Common_msg.ORDER_ASC);
            }
        }
    }

    /// <summary>
    /// Each event starts with an empty delegate, so raising it with no subscribers does not throw.
    /// </summary>
    public Command OnRectStore = new Command(() => {});
    public event System.Action<StorageBuildingModel> OnStoragePlot = delegate(StorageBuildingModel b) {};
    public event System.Action<ItemModel> OnItemUse = delegate (ItemModel i) {};
    public event System.Action<StorageBuildingModel, int> OnSellBuilding = delegate(StorageBuildingModel b, int i) {};
    public event System.Action<StorageBuildingModel> OnConvertBuilding = delegate(StorageBuildingModel m) {};
    public event System.Action<ItemModel, int> OnSellItem = delegate(ItemModel m, int i) {};
    public event System.Action OnExpandBuildingStorage = delegate() {};
    public event System.Action OnExpandItemStorage = delegate() {};
    public event System.Action OnOrderSelect = delegate() {};
    public event System.Action OnFillterSelect = delegate() {};

    /// <summary>
    /// Grid width: ResetItems puts this many entries in each row.
    /// </summary>
    private const int ColumnNum = 4;
    /// <summary>
    /// ResetItems pads the list up to this many rows, so the grid always has at least one row.
    /// </summary>
    private const int MinRowNum = 1;

    /// <summary>
    /// Static, so the chosen tab is shared by all instances and kept after the panel closes; the
    /// constructor overrides it only when openBuildingStorage is true.
    /// </summary>
    public static TabType s_tabType = TabType.BUILDING;
    public UserModel m_user;

    enum MenuType
    {
        TAKEOUT,
        SELL,
    }

    /// <summary>
    /// True once the building tab has been shown in this instance; Dispose and OnStorageTab use it
    /// to decide when to clear the new-storage markers.
    /// </summary>
    private bool m_isShowBuildingStorage;

    private int viewsCount = 0;

    private MenuType m_menuType = MenuType.TAKEOUT;
    private ViewModel m_selected;
    private int m_coinEffect;

    public enum TabType {
        BUILDING,
        ITEM,
        EVENT_ITEM,
    }

    public enum OrderSortType {
        DESC,
        ASC,
    }
    private List<ViewModel> m_items;

    /// <summary>
    /// openBuildingStorage is applied first, so ResetItems builds the list for the tab shown.
    /// </summary>
    public PanelStorageViewModel(UserModel user, bool openBuildingStorage) {
        m_user = user;
        if (openBuildingStorage) {
            s_tabType = TabType.BUILDING;
        }

        // The list is built before the handlers are attached. UpdateEventItems runs after the
        // subscription, so any items event it raises triggers OnItemUpdate.
        ResetItems();
        m_user.storageBuildings.OnEvent += OnStorageUpdate;
        m_user.items.OnEvent += OnItemUpdate;
        m_user.items.UpdateEventItems();

        m_isShowBuildingStorage = (s_tabType == TabType.BUILDING);
    }

    /// <summary>
    /// Removing the handlers stops the user models from calling ResetItems on a closed panel.
    /// </summary>
    public override void Dispose () {
        m_user.storageBuildings.OnEvent -= OnStorageUpdate;
        m_user.items.OnEvent -= OnItemUpdate;

        if (m_isShowBuildingStorage) {
            ResetNewStorageItem ();
        }
    }

    /// <summary>
    /// Clears the persisted list of new storage entries, saves the prefs and marks the global UI
    /// dirty so that markers outside this panel refresh too.
    /// </summary>
    void ResetNewStorageItem()
    {
        App.Main.Instance.playerPrefsModel.newStorageItems.Clear ();
        App.Main.Instance.playerPrefsModel.Save ();
        GameUI.Instance.viewModel.SetDirty();
    }

    /// <summary>
    /// Rebuilds only when the building tab is showing; an item tab does not depend on storage
    /// changes.
    /// </summary>
    public void OnStorageUpdate(Models.StorageBuildings.Event e)
    {
        if (s_tabType == TabType.BUILDING) {
            ResetItems();
        }
    }

    /// <summary>
    /// Both item tabs rebuild on item changes, since event items come from the same items model.
    /// </summary>
    public void OnItemUpdate(Items.Event e)
    {
        if (s_tabType == TabType.ITEM || s_tabType == TabType.EVENT_ITEM) {
            ResetItems();
        }
    }

    /// <summary>
    /// Expired items are removed from the user's data on every call, before any tab is read. The
    /// item tabs list every entry with Count above zero, unsorted. The building tab also applies
    /// the filter, name search and sort from Session.current.
    /// </summary>
    public virtual IEnumerable<ViewModel> GetItemView()
    {
        m_user.items.RemoveExpired ();

        if (s_tabType == TabType.ITEM) {
            return m_user.defaultItems.Where (x => x.Count > 0).Select (x => new ItemViewModel (this, x)).Cast<ViewModel>();
        } else if (s_tabType == TabType.EVENT_ITEM) {
            return m_user.eventItems.Where (x => x.Count > 0).Select (x => new ItemViewModel (this, x)).Cast<ViewModel>();
        } else {
            // The query is deferred, so each enumeration reruns the filters and creates new
            // BuildingViewModels; ResetItems enumerates it twice.
            var storageBuild = m_user.storageBuildings.Where (x => x.count > 0);
            IOrderedEnumerable<BuildingViewModel> buildingSortedList;
            // ALL has no case here and so keeps every building.
            switch(Session.current.fillterType){
            case FillterSelectViewModel.FillterSelectType.COMMERCE:
                storageBuild = storageBuild.Where (x => x.def.building.type.id == Models.BuildingTypeModel.COMMERCE_ID);
                break;
            case FillterSelectViewModel.FillterSelectType.ELECTRICITY_WATER:
                storageBuild = storageBuild.Where (x => x.def.building.type.id == Models.BuildingTypeModel.ELECTRICITY_ID || x.def.building.type.id == Models.BuildingTypeModel.WATER_ID);
                break;
            case FillterSelectViewModel.FillterSelectType.HOUSE:                
                storageBuild = storageBuild.Where (x => x.def.building.type.id == Models.BuildingTypeModel.HOUSE_ID);
                break;
            case FillterSelectViewModel.FillterSelectType.PARK:
                storageBuild = storageBuild.Where (x => x.def.building.type.id == Models.BuildingTypeModel.PARK_ID);
                break;
            case FillterSelectViewModel.FillterSelectType.PREVENTION:
                storageBuild = storageBuild.Where (x => x.def.building.type.id == Models.BuildingTypeModel.PREVENTION_ID);
                break;
            // Excludes every type id covered by the other filter cases, including the ROAD_RAILWAY
            // set, so OTHER holds only types that no other filter matches.
            case FillterSelectViewModel.FillterSelectType.OTHER:
                var otherExclusions = new List<int> { Models.BuildingTypeModel.COMMERCE_ID,
                    Models.BuildingTypeModel.ELECTRICITY_ID, 
                    Models.BuildingTypeModel.HOUSE_ID, 
                    Models.BuildingTypeModel.PARK_ID,
                    Models.BuildingTypeModel.PREVENTION_ID,
                    Models.BuildingTypeModel.PRODUCTION_ID,
                    Models.BuildingTypeModel.RAIL_ID,
                    Models.BuildingTypeModel.ROAD_ID,
                    Models.BuildingTypeModel.PUBLIC_ID,
                    Models.BuildingTypeModel.SHIP_ID,
                    Models.BuildingTypeModel.TRAIN_ID,
                    Models.BuildingTypeModel.WATER_ID,
                    Models.BuildingTypeModel.CHRISTMAS_ID
                };
                storageBuild = storageBuild.Where (x => !otherExclusions.Contains (x.def.building.type.id));
                break;
            case FillterSelectViewModel.FillterSelectType.PRODUCTION:
                storageBuild = storageBuild.Where (x => x.def.building.type.id == Models.BuildingTypeModel.PRODUCTION_ID); 
                break;
            case FillterSelectViewModel.FillterSelectType.PUBLIC:
                storageBuild = storageBuild.Where (x => x.def.building.type.id == Models.BuildingTypeModel.PUBLIC_ID);
                break;
            case FillterSelectViewModel.FillterSelectType.ROAD_RAILWAY:
                var roadList = new List<int> { Models.BuildingTypeModel.TRAIN_ID, 
                    Models.BuildingTypeModel.SHIP_ID, 
                    Models.BuildingTypeModel.RAIL_ID, 
                    Models.BuildingTypeModel.ROAD_ID,
                    Models.BuildingTypeModel.CHRISTMAS_ID
                };
                storageBuild = storageBuild.Where (x => roadList.Contains (x.def.building.type.id));
                break;
            }
            // string.Contains is an ordinal, case-sensitive substring match.
            if (!string.IsNullOrEmpty (Session.current.storageSearchName)) {
                storageBuild = storageBuild.Where (x => x.def.building.name.Contains (Session.current.storageSearchName));
            }
            var storageBuild2 = storageBuild.Select (x => new BuildingViewModel (this, x));            
            // The primary key is takeable, descending, so takeable entries come first. Every order
            // option below only adds a ThenBy within those groups.
            buildingSortedList = storageBuild2.OrderByDescending(x => x.takeable);

            switch(Session.current.orderSelectType){
            // LINQ ordering is stable, so DESC keeps storage order within each takeable group, and
            // ASC reverses it first. For example, storage A(takeable), B(not), C(takeable) gives
            // A, C, B for DESC and C, A, B for ASC.
            case OrderSelectViewModel.OrderSelectType.DEFAULT:
                if(Session.current.orderSortType == OrderSortType.ASC){
                    var storageDefaultBuild = storageBuild.Select (x => new BuildingViewModel (this, x));
                    var storageDefaultReverseBuild = storageDefaultBuild.Reverse();
                    buildingSortedList = storageDefaultReverseBuild.OrderByDescending(x => x.takeable);
                }
                break;
            case OrderSelectViewModel.OrderSelectType.LEVEL:
                if(Session.current.orderSortType == OrderSortType.DESC){
                    buildingSortedList = buildingSortedList.ThenByDescending(x => x.model.GetLevel());
                }else{
                    buildingSortedList = buildingSortedList.ThenBy(x => x.model.GetLevel());
                }
                break;
            case OrderSelectViewModel.OrderSelectType.NAME:
                if(Session.current.orderSortType == OrderSortType.DESC){
                    buildingSortedList = buildingSortedList.ThenByDescending(x => x.name);
                }else{
                    buildingSortedList = buildingSortedList.ThenBy(x => x.name);
                }
                break;
            case OrderSelectViewModel.OrderSelectType.UPDATE:
                if(Session.current.orderSortType == OrderSortType.DESC){
                    buildingSortedList = buildingSortedList.ThenByDescending(x => x.updateAt);
                }else{
                    buildingSortedList = buildingSortedList.ThenBy(x => x.updateAt);
                }
                break;
            // DESC puts entries with the higher isSR value first.
            case OrderSelectViewModel.OrderSelectType.SR:
                if(Session.current.orderSortType == OrderSortType.DESC){
                    buildingSortedList = buildingSortedList.ThenByDescending(x => x.isSR);
                }else{
                    buildingSortedList = buildingSortedList.ThenBy(x => x.isSR);
                }
                break;
            }
            return buildingSortedList.Cast<ViewModel>();
        }
    }

    /// <summary>
    /// Only the event item tab falls back to buildings; the item tab is kept.
    /// </summary>
    public void ResetTabType()
    {
        if (s_tabType == TabType.EVENT_ITEM) {
            s_tabType = TabType.BUILDING;
        }
    }

    /// <summary>
    /// For example, 9 entries give indices 0–8 grouped by index / 4 into rows 0, 1 and 2 holding 4,
    /// 4 and 1 entries, with viewsCount 9. With no entries, GroupBy yields nothing and the padding
    /// below adds one empty row.
    /// </summary>
    public void ResetItems()
    {
        var items = GetItemView ();

        viewsCount = items.Count();

        var rows = items.Select((x, i) => new { vm = x, index = i }).GroupBy(x => x.index / ColumnNum).Select(x => x.Select(xx => xx.vm)).ToList ();

        // Each padding row becomes an empty container, so the grid never binds to an empty list.
        while(rows.Count < MinRowNum)
            rows.Add (Enumerable.Empty<ViewModel>());

        m_items = rows.Select(x => (ViewModel)new ContainerViewModel(this, x)).ToList();

        SetDirty ();
    }

    #region TAB
    /// <summary>
    /// On the first visit the markers stay visible. Returning to the tab after it has been shown
    /// clears them, since they have already been seen.
    /// </summary>
    protected void OnStorageTab()
    {
        if (m_isShowBuildingStorage) {
            ResetNewStorageItem ();
        }
        m_isShowBuildingStorage = true;
        s_tabType = TabType.BUILDING;
        m_menuType = MenuType.TAKEOUT;
        m_selected = null;
        ResetItems ();
        SetDirty ();
    }

    /// <summary>
    /// Switching tabs clears the selection and resets the menu mode so that no entry from the old
    /// tab stays selected.
    /// </summary>
    protected void OnItemTab()
    {
        s_tabType = TabType.ITEM;
        m_menuType = MenuType.TAKEOUT;
        m_selected = null;
        ResetItems ();
        SetDirty ();
    }

    protected void OnEventItemTab()
    {
        s_tabType = TabType.EVENT_ITEM;
        m_menuType = MenuType.TAKEOUT;
        m_selected = null;
        ResetItems ();
        SetDirty ();
    }
    #endregion

    /// <summary>
    /// Only buildings have an info window; other selections are ignored.
    /// </summary>
    protected void OnInfo()
    {
        var vm = selectedItem as BuildingViewModel;
        if (vm == null)
            return;
        var viewModel = new InfoWindowViewModel(vm.model);
        PanelManager.Instance.Show<BasicPanel>("InfoWindowPanel", viewModel);
    }

    /// <summary>
    /// Only items open the sell menu here; a selected building leaves the mode unchanged.
    /// </summary>
    public virtual void OnSell()
    {
        var vm = selectedItem as ItemViewModel;
        if (vm != null) {
            m_menuType = MenuType.SELL;
            SetDirty ();
        }
    }

    /// <summary>
    /// Only buildings can be converted; the work is left to the OnConvertBuilding subscriber.
    /// </summary>
    public virtual void OnConvert()   {
        var vm = selectedItem as BuildingViewModel;
        if (vm != null) {
            OnConvertBuilding (vm.model);
        }
    }

    /// <summary>
    /// Does nothing unless the selection is a ContentViewModel with a positive sellCount. The price
    /// is stored in coinEffect before the sell handlers run. Afterwards, if num is still above
    /// zero, sellCount is clamped to it; for example, selling 3 of 5 leaves num 2 and sellCount 2.
    /// Otherwise the selection is cleared, which also returns to take-out mode.
    /// </summary>
    protected void OnSellExecute()
    {
        var common = selectedItem as ContentViewModel;
        if (common == null || common.sellCount <= 0)
            return;

        coinEffect = common.sellPrice;

        // A selection matches at most one of these two casts, so one sell event is raised.
        var building_vm = selectedItem as BuildingViewModel;
        if (building_vm != null) {
            OnSellBuilding (building_vm.model, building_vm.sellCount);
        }

        var item_vm = selectedItem as ItemViewModel;
        if (item_vm != null) {
            OnSellItem (item_vm.model, item_vm.sellCount);
        }

        if (common.num > 0) {
            common.sellCount = Mathf.Min (common.sellCount, common.num);
            selectedItem.SetDirty ();
        } else {
            selectedItem = null;
        }
        ResetItems ();
        SetDirty ();
    }

    /// <summary>
    /// Leaves the selection and its sellCount as they are and only closes the sell mode.
    /// </summary>
    protected void OnSellCancel()
    {
        m_menuType = MenuType.TAKEOUT;
        SetDirty ();
    }

    /// <summary>
    /// Buildings are placed through OnStoragePlot and items are used through OnItemUse; the return
    /// keeps a building from also being handled as an item.
    /// </summary>
    protected void OnTake()
    {
        var building_vm = selectedItem as BuildingViewModel;
        if (building_vm != null) {
            OnStoragePlot (building_vm.model);
            return;
        }

        var item_vm = selectedItem as ItemViewModel;
        if (item_vm != null) {
            OnItemUse (item_vm.model);
        }
    }

    /// <summary>
    /// The event item tab has no capacity, so no expand event is raised there.
    /// </summary>
    protected void OnExpand()
    {
        if (s_tabType == TabType.BUILDING) {
            OnExpandBuildingStorage ();
        } else if (s_tabType == TabType.ITEM) {
            OnExpandItemStorage ();
        }
    }

    /// <summary>
    /// Reruns the building view through OnStorageTab, which switches to the building tab and
    /// applies Session.current.storageSearchName during ResetItems.
    /// </summary>
    protected void OnBuildingSearch()
    {
        OnStorageTab ();
    }

    /// <summary>
    /// Only raises the event; whatever handles it presents the order choices.
    /// </summary>
    protected void OnOrderSelectOpen()
    {
        OnOrderSelect();
    }

    /// <summary>
    /// Flips the session-wide direction between DESC and ASC and rebuilds the grid. The change is
    /// stored on Session.current, so it persists beyond this panel.
    /// </summary>
    protected void OnOrderSortType()
    {
        if (Session.current.orderSortType == OrderSortType.DESC) {
            Session.current.orderSortType = OrderSortType.ASC;
        } else {
            Session.current.orderSortType = OrderSortType.DESC;
        }
        ResetItems();
    }

    /// <summary>
    /// Only raises the event; whatever handles it presents the filter choices.
    /// </summary>
    protected void OnFillterOpen()
    {
        OnFillterSelect ();
    }
}
}
