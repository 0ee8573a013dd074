/*
 * Lets the player edit a saved building layout on the live grid and then puts the player's real
 * town back. EnterImpl snapshots the owned buildings, builds a temporary pool from them and from
 * storage, clears the field, and lays out the saved arrangement. Edit actions (copy, delete all,
 * storage mode, save) work only through that pool. LeaveImpl discards whatever is on the field and
 * re-adds the snapshot. Setup must be called before entering, because Load and OnSave read m_data.
 */
namespace President.App.MainStates
{
	using System.Collections.Generic;
	using System.Linq;
	using Grid;
	using Models;
	using Models.Defs;
	using Models.Managers;
	using UnityEngine;
	using Common;
	using ViewModels;
	using Views;
	using President.Views;

	public class EditSaveDataState : PlayingState
	{
		/// <summary>
		/// Save slot being edited. Load reads its building list, and OnSave overwrites that list
		/// and its screenshot.
		/// </summary>
		private EditSaveDataModel m_data;
		/// <summary>
		/// Owned buildings as they were on entry. LeaveImpl re-adds them, and RestoreAll uses them
		/// to match buildings taken from the field. Null outside this state.
		/// </summary>
		private List<BuildingModel> m_storedBuildings;
		/// <summary>
		/// Set by any building event after loading finishes. Cleared by Setup and after a save, it
		/// decides whether cancelling asks for confirmation.
		/// </summary>
		private bool m_edited;

		public void Setup (EditSaveDataModel data)
		{
			m_data = data;
			m_edited = false;
		}

		protected override void EnterImpl ()
		{
			// Paired with RestoreInsufficients at the very end of LeaveImpl.
			currentUser.buildings.StoreInsufficients();

			gameUI.Edit ();

			MobController.Instance.RemoveAllMob ();
			MobController.Instance.Lock ();
			currentUser.Lock ();

			LayerManager.Instance.MessageMode ();
			Session.current.calculator.Lock ();

			// トラブル情報を削除
			var troubleInfoController = GridFacade.Instance.GetComponent<TroubleInfoController> ();
			if (troubleInfoController != null) {
				troubleInfoController.Clear ();
			}

			gameUI.OnInfoWindow += OnInfoWindow;

			gameUI.viewModel.OnView += OnView;
			gameUI.viewModel.OnEditCancel += OnCancel;
			gameUI.viewModel.OnEditSave += OnSave;
			gameUI.viewModel.OnEditDeleteAll += OnDeleteAll;
			gameUI.viewModel.OnEditDeleteMode += OnDeleteMode;
			gameUI.viewModel.OnEditCopy += OnCopy;
			gameUI.SingleStorageButton.OnSelectBuilding += OnSelectStorage;
			
			// Copied with ToList so the snapshot survives the Remove loop below, which changes the
			// owned collection.
			m_storedBuildings = currentUser.buildings.Own (currentUser).ToList ();
			
			// Pool built from the real buildings and storage before they are removed. Load, Copy
			// and DeleteAll take buildings from and return them to this pool.
			currentUser.temporaryBuildings = new TemporaryBuildings (
				currentUser.buildings.Own(currentUser),
				GridFacade.Instance.storageBuildings
			);
			
			// 建物追加中は自動更新ストップ
			currentUser.buildings.dontUpdateResourcesAutomatically = true;
			// Both flags stay set for the whole bulk remove/add, so resources are recalculated
			// once afterwards rather than per building.
			BuildingModel.isCalcAll = true;
			
			foreach(var building in m_storedBuildings) {
				currentUser.buildings.Remove(building);
			}
			
			BuildingModel.isCalcAll = false;
			
			var buildings = Load();
			
			foreach (var building in buildings) {
				currentUser.buildings.AddWeak (building);
				currentUser.buildings.Manage(building);
			}
			
			currentUser.buildings.dontUpdateResourcesAutomatically = false;
			
			currentUser.buildings.UpdateResources();
			currentUser.buildings.UpdateAvailablePassiveSkill();
			// Subscribed only after the saved layout is in place, so loading itself does not mark
			// the state as edited.
			currentUser.buildings.OnEvent += HandleBuildingEvent;
			
			// 全てのボタンを除外
			gameUI.ResetPopulation ();
			gameUI.SingleStorageButton.Reset();
			gameUI.SingleStorageButton.Show(false, true);

			// Grid objects are created after the models are registered and resources updated.
			foreach (var building in buildings) {
				var grid = facade.CreateBuilding (building, BuildingConfig.GetNormal(building), false);
				facade.AddBuilding (grid);
			}
		}
		
		protected override void LeaveImpl ()
		{
			gameUI.OnInfoWindow -= OnInfoWindow;
			
			gameUI.viewModel.OnView -= OnView;
			gameUI.viewModel.OnEditCancel -= OnCancel;
			gameUI.viewModel.OnEditSave -= OnSave;
			gameUI.viewModel.OnEditDeleteAll -= OnDeleteAll;
			gameUI.viewModel.OnEditDeleteMode -= OnDeleteMode;
			gameUI.viewModel.OnEditCopy -= OnCopy;
			gameUI.SingleStorageButton.OnSelectBuilding -= OnSelectStorage;
			currentUser.buildings.OnEvent -= HandleBuildingEvent;
			
			currentUser.buildings.dontUpdateResourcesAutomatically = true;
			BuildingModel.isCalcAll = true;
			// ToList is required because Remove changes the collection being enumerated.
			foreach (var building in currentUser.buildings.Own(currentUser).ToList()) {
				currentUser.buildings.Remove (building);
			}
			
			foreach(var building in m_storedBuildings) {
				currentUser.buildings.AddWeak(building);
				currentUser.buildings.Manage(building);
			}
			BuildingModel.isCalcAll = false;
			
			currentUser.buildings.dontUpdateResourcesAutomatically = false;
			
			currentUser.buildings.UpdateResources();
			currentUser.buildings.UpdateAvailablePassiveSkill();
			
			if (facade.isStorageMode) {
				facade.StartNormal();
			}

			gameUI.ResetPopulation ();
			gameUI.View ();

			foreach (var building in m_storedBuildings) {
				var grid = facade.CreateBuilding (building, BuildingConfig.GetNormal(building), false);
				facade.AddBuilding (grid);
			}

			MobController.Instance.Unlock ();
			currentUser.Unlock ();
			LayerManager.Instance.NormalMode ();
			Session.current.calculator.Unlock ();

			// Cleared last, after the real buildings and their grid objects are back.
			currentUser.temporaryBuildings = null;
			m_storedBuildings = null;
			currentUser.buildings.RestoreInsufficients();
		}
		
		private void HandleBuildingEvent (Models.Buildings.Event obj)
		{
			m_edited = true;
		}

		private void OnInfoWindow(UserModel user, Building building)
		{
			var viewModel = new InfoWindowViewModel(building.buildingModel);
			PanelManager.Instance.Show<BasicPanel>("InfoWindowPanel", viewModel);
		}

		private void OnView ()
		{
			var value = true;
			// XOR with true flips the flag, so each press toggles the back-building view.
			President.Grid.BackBuildingViewManager.Instance.isActive ^= value;
			
			gameUI.viewModel.SetDirty ();
			gameUI.viewModel.CloseMinorUI ();
		}
		
		protected void OnCancel ()
		{
			// Unsaved changes ask before leaving. The empty callback makes declining stay in this
			// state.
			if (m_edited) {
				var message = GameString.GetString (Message.Common_msg.EDIT_CONFIRM_CLOSE);
				gameUI.ShowConfirmPanel (message, () => {
					Enter<EditSelectState>();
				}, () => {
				});
			} else {
				Enter<EditSelectState>();
			}
		}

		public override void OnBack ()
		{
			this.OnCancel ();
		}
		
		private void OnSelectStorage(BuildingParameterDef param, System.Action callback, bool isDrag)
		{
			// A tap starts from Vector2.zero. A drag starts from the first current touch position.
			var point = !isDrag ? Vector2.zero : InputManager.Instance.GetTouches()[0].position;
			facade.StartMoveFromTemporaryStorage(param, callback, isDrag, point);
			// Refreshing the view model one frame later lets the move started above settle first.
			UnityUtils.InvokeAfterFrame(this, () => {
				gameUI.viewModel.SetDirty ();
			});
		}
		
		private void OnCopy ()
		{
			if (facade.isStorageMode) {
				facade.StartNormal();
			}
			gameUI.viewModel.SetDirty();

			var message = GameString.GetString (Message.Common_msg.EDIT_CONFIRM_LOAD);
			gameUI.ShowConfirmPanel (message, Copy, () => {});
		}
		
		/// <summary>
		/// Replaces the edited layout with the real one. Every owned building goes back to the
		/// pool, then each kind is taken again at the positions it has on the real field.
		/// </summary>
		private void Copy ()
		{
			currentUser.buildings.dontUpdateResourcesAutomatically = true;
			BuildingModel.isCalcAll = true;
			foreach(var building in currentUser.buildings.Own(currentUser).ToList()) {
				currentUser.buildings.Remove(building);
				currentUser.temporaryBuildings.Restore(building);
			}
			BuildingModel.isCalcAll = false;
			
			var newBuildings = new List<BuildingModel> ();
			foreach (var param in currentUser.temporaryBuildings.GetParams()) {
				newBuildings.AddRange (RestoreAll (param));
			}
			
			foreach (var building in newBuildings) {
				currentUser.buildings.AddWeak(building);
				currentUser.buildings.Manage(building);
			}
			
			currentUser.buildings.dontUpdateResourcesAutomatically = false;
			currentUser.buildings.UpdateResources();
			currentUser.buildings.UpdateAvailablePassiveSkill();
			
			gameUI.ResetPopulation();
			gameUI.SingleStorageButton.Reset();

			foreach (var building in newBuildings) {
				var grid = facade.CreateBuilding (building, BuildingConfig.GetNormal(building), false);
				facade.AddBuilding (grid);
			}
		}
		
		protected void OnDeleteAll ()
		{
			if (facade.isStorageMode) {
				facade.StartNormal();
			}
			gameUI.viewModel.SetDirty();

			var message = GameString.GetString (Message.Common_msg.EDIT_CONFIRM_DELETE);
			gameUI.ShowConfirmPanel (message, DeleteAll, () => {});
		}
		
		protected void DeleteAll () 
		{
			currentUser.buildings.dontUpdateResourcesAutomatically = true;
			BuildingModel.isCalcAll = true;
			
			var targets = currentUser.buildings.Own(currentUser).ToList();
			
			// Only storable buildings return to the pool. Non-storable ones stay where they are.
			foreach (var building in targets.Where(b=>b.def.isStorable).ToList()) {
				currentUser.buildings.Remove(building);
				currentUser.temporaryBuildings.Restore(building);
			}
			
			BuildingModel.isCalcAll = false;
			currentUser.buildings.dontUpdateResourcesAutomatically = false;
			currentUser.buildings.UpdateResources();
			currentUser.buildings.UpdateAvailablePassiveSkill();
			
			gameUI.ResetPopulation();
			gameUI.SingleStorageButton.Reset();
		}
		
		protected void OnDeleteMode()
		{
			if(facade.isStorageMode) {
				facade.StartNormal();
			} else {
				facade.StartStorageMode();
			}

			gameUI.viewModel.SetDirty();
		}
		
		protected void OnSave ()
		{
			if (facade.isStorageMode) {
				facade.StartNormal();
			}
			gameUI.viewModel.SetDirty ();
			
			var buildings = currentUser.buildings.Own(currentUser).ToList();
			var saveData = new List<BuildingSaveDataModel>();
			foreach (var building in buildings) {
				var data = new BuildingSaveDataModel(building);
				// Maps the temporary building's hash back to the real building's hash, so the
				// saved data refers to real buildings rather than pool entries.
				var newHash = currentUser.temporaryBuildings.GetRowHash(data.building.hash);
				data.building = new CollectionManager<BuildingModel>.Ref (newHash);
				saveData.Add(data);
			}
			
			var texture = GridCamera.Instance.TakeScreensShotTexture2D ();
			if (texture != null) {
				Destroy (texture);
				var bytes = texture.EncodeToPNG ();
				if (bytes != null) {
					m_data.WriteScreenShot (bytes);
				}
			}
			m_data.buildings = saveData;
			
			Main.Instance.playerPrefsModel.Save ();
			Fade.Instance.SetColor (Color.white);
			Fade.Instance.In (() => { Fade.Instance.SetColor (new Color (0, 0, 0, 0)); });
			
			SoundManager.Instance.PlaySE ("154_tap_camera");
			
			// 完了
			gameUI.ShowAlertDialog (GameString.GetString (Message.Common_msg.EDIT_ALERT_SAVE), () => {
				// Leaving happens only after the player dismisses the alert. The flag below is
				// cleared straight away, so a back press meanwhile does not ask to confirm.
				Enter<EditSelectState> ();
			});
			
			m_edited = false;
		}
		
		private List<BuildingModel> Load ()
		{
			var newBuildings = new List<BuildingModel>();
			// Each saved entry is taken from the pool at its saved position and rotation. Entries
			// whose Take returns null are dropped, for example when the pool has no matching
			// building.
			if (m_data.buildings != null) {
				// 使用中
				newBuildings.AddRange(m_data.buildings
				                      .Select(b => currentUser.temporaryBuildings.Take(b.param, b.x, b.y, b.rotate, currentUser))
				                      .Where(temp => temp != null)
				                      );
			}
			
			// 倉庫
			var params1 = currentUser.temporaryBuildings.GetParams().Where(param => !param.Value.building.isStorable).ToList ();
			// Non-storable buildings are always put back where they stand in the real town. For
			// example, if a saved building overlaps one of them, the saved one goes back to the
			// pool and the fixed one takes its place.
			foreach(var param in params1) {
				var tempBuildings = RestoreAll(param);
				
				// 重なっちゃう奴らを取り出す
				foreach (var tempBuilding in tempBuildings) {
					// Checks every building accepted so far against each restored one. A building
					// that collides with several restored ones is removed at its first collision.
					var collided = newBuildings.Where(b => b.GetArea().IsCollided(tempBuilding.GetArea()) ).ToList();
					foreach (var c in collided) {
						currentUser.temporaryBuildings.Restore(c);
						newBuildings.Remove(c);
					}
				}
				
				newBuildings.AddRange(tempBuildings);
			}
			
			return newBuildings;
		}
		
		private List<BuildingModel> RestoreAll (Def<BuildingParameterDef>.Ref param)
		{
			var ret = new List<BuildingModel>();
			// A working copy, so each real building can be matched only once per call.
			var targets = new List<BuildingModel>(m_storedBuildings);
			
			while(true) {
				// Repeats until TakeFromField returns null, so one call restores every building of
				// this kind.
				var temp = currentUser.temporaryBuildings.TakeFromField(param, targets, currentUser);
				if (temp == null) {
					break;
				}
				
				var hash = currentUser.temporaryBuildings.GetRowHash (temp.hash);
				// Finds the real building behind the taken one. First throws if no snapshot
				// building has that row hash, and removing the match stops later rounds from
				// pairing with it again.
				var building = targets.First(t => t.hash == hash);
				targets.Remove(building);
				ret.Add(temp);
			}
			
			return ret;
		}
	}
}
