/*
 * Fills a scrolling list with the buildings held in storage, one button per building with a count
 * above zero, filtered by category group. Selecting a button sends the building to the storage
 * move in GridFacade, or to OnSelectBuilding when a handler is set. The panel is then hidden and
 * the list rebuilt. LeavingBuilding and ModifyBuilding carry the current and previous selections,
 * and Reset uses them to adjust the shown counts.
 */
using UnityEngine;
using System.Linq;
using President.Models;
using President.ViewModels;
using President.Models.Defs;
using President.Grid;
using System;

[RequireComponent(typeof(UIObject))]
public class StorageButtons : MonoBehaviour
{
	[SerializeField]
	protected Scroller Storage;

	[SerializeField]
	protected StorageBuildingButton StorageBuildingPrefab;

	[SerializeField]
	protected int CategoryId;

	[SerializeField]
	protected ButtonToggle OpenButton;

	public BuildingParameterDef ModifyBuilding;
	public BuildingParameterDef LeavingBuilding {get; set;}

	/// <summary>
	/// When set (the save-data editor), a chosen building goes to this handler instead of the
	/// storage move: the building, the callback that reopens the panel, and whether it is a drag.
	/// </summary>
	public event Action<BuildingParameterDef, Action, bool> OnSelectBuilding;

	private bool m_controll = true;

	protected void Start()
	{
		var context = GetComponent<President.Binders.BindingContext>();
		// Without a BindingContext, Start returns before setting a view model and before the first
		// Reset.
		if(!context) return;

		var vm = new BuildingStorageViewModel(this);
		vm.category = CategoryId;
		context.SetViewModel(vm);

		Reset();
	}

	/// カテゴリの設定.
	public void SetCategory(StoreCategoryGroupDef b)
	{
		this.CategoryId = b.id;
		Reset();
	}

	public void Reset()
	{
		Storage.Clear();
		var storageBuildings = GridFacade.Instance.storageBuildings.ToList();
		// Storage buildings are sorted only in multiplayer sessions; otherwise they keep the order
		// GridFacade gives.
		if(Session.current.isMulti){
			storageBuildings.Sort();
		}

		foreach(var storageBuilding in storageBuildings.Where(s => s.count > 0)){
			// A CategoryId of 0 shows every stored building; any other id keeps only buildings
			// with at least one store in that category group.
			if(CategoryId != 0){
				var stores = storageBuilding.def.GetStores();
				if(stores.All(store => store.category.group.id != CategoryId))
					continue;
			}

			var isLeaving = false;
			if(LeavingBuilding != null && LeavingBuilding == storageBuilding.def){
				// A building being taken out that has only one copy left is hidden, unless it is
				// also ModifyBuilding; otherwise it is shown with one fewer, so 3 stored shows 2.
				if(storageBuilding.count == 1 && storageBuilding.def != ModifyBuilding)
					continue;
				else
					isLeaving = true;
			}

			var storageBuildingObj = Storage.AddObject(StorageBuildingPrefab.gameObject, 95, Vector3.zero);
			var storageBuildingButton = storageBuildingObj.GetComponent<StorageBuildingButton>();
			storageBuildingButton.Building = storageBuilding.def;
			storageBuildingButton.Count = storageBuilding.count;
			storageBuildingButton.SelectBuilding = OnSelect;

			// 表記上1個減らす
			if(isLeaving) storageBuildingButton.Count -= 1;

			// ModifyBuildingの場合はその場でCountUP&Reset予約
			if(ModifyBuilding == storageBuilding.def) {
				// ModifyBuilding is handled by the first matching button only and is then cleared,
				// so this adjustment happens once per selection.
				if(storageBuildingButton.Count > 1)
					storageBuildingButton.CountUp();
				else
					storageBuildingButton.Drop();

				ModifyBuilding = null;
			}
		}

		Storage.Reset();
	}

	private void OnSelect(StorageBuildingButton b, bool isDrag)
	{
		// Selections are ignored after Show was called with controll false.
		if(!m_controll)
			return ;


		// 空の時
		if(LeavingBuilding == null) {
			LeavingBuilding = b.Building;

		// 最初のを選んだとき
		} else if(LeavingBuilding == b.Building) {
			ModifyBuilding = LeavingBuilding;
		}

		// 別のを選んだとき
		if(LeavingBuilding != b.Building) {
			ModifyBuilding = LeavingBuilding;
			LeavingBuilding = b.Building;
		}

		// The first touch position is read now, before the one-frame delay, and passed to the
		// move; this needs at least one active touch.
		var pos = President.InputManager.Instance.GetTouches()[0].position;
		if (OnSelectBuilding != null)
			UnityUtils.InvokeAfterFrame(this, () => OnSelectBuilding(b.Building, () => Show(), isDrag));
		else
			UnityUtils.InvokeAfterFrame(this, () => GridFacade.Instance.StartMoveFromStorage(b.Building, () => Show(), isDrag, pos));
		// The panel is hidden and rebuilt at once, so the counts reflect the new leaving and
		// modify state; the Show callback reopens it after the move or the handler finishes.
		Hide();
		Reset();
	}

	/// <summary>
	/// The controll argument decides whether the reopened panel accepts selections.
	/// </summary>
	public void Show(bool immediate = false, bool controll = true)
	{
		m_controll = controll;
		if(OpenButton)
			OpenButton.Toggle = true;
	}

	public void Hide(bool immediate = false)
	{
		if(OpenButton)
			OpenButton.Toggle = false;
	}
}
