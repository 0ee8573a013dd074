/*
 * Lets the player relocate an existing building by working on a temporary copy while the real
 * building stays hidden. Any promotion materials of the building ride along and keep their offset
 * from the main copy. Grab and release events, per-frame LateUpdate dragging and taps on the field
 * or on buildings move m_model, and UpdatePosition shifts the materials by the same step. Confirm
 * buttons reach the __On* handlers by name; accepting checks placement and cost, then commits
 * every pair through facade.Modify. Initialize(Building, bool) must run first, because sourceModel
 * and movingPrice read m_building, and LeaveImpl undoes everything it set up.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

using President.Tweening;
using President.Models;
using President.Views;

namespace  President.Grid
{
    public class BuildingMover : BuildingManipulator {
        /// <summary>
        /// Promotion materials moved together with the main building; filled only when the building
        /// is to be promoted, and disposed in LeaveImpl.
        /// </summary>
        private List<PromotionMaterial> m_materials = new List<PromotionMaterial>();
        /// <summary>
        /// True from a grab that lands on the temporary building until OnRelease; LateUpdate drags
        /// only while it is set.
        /// </summary>
        protected bool m_grabbing = false;
        protected Building m_building;
        /// <summary>
        /// World-space offset from the touch point to the building origin, with z forced to 0, so
        /// the building does not jump under the finger.
        /// </summary>
        protected Vector3 m_grabOffset;
        /// <summary>
        /// Last position applied by UpdatePosition; (-1,-1) marks that nothing has been applied
        /// yet.
        /// </summary>
        protected Vector2 m_lastPos;
        /// <summary>
        /// Frame in which the mover was set up; OnSelectField ignores taps from that same frame.
        /// </summary>
        int m_initFrame;
        /// <summary>
        /// Tap-to-move on the field; off after a drag start until the first release.
        /// </summary>
        protected bool m_enableTapMove;

        public override void LockEvent()
        {
            SingletonBehaviour<President.App.Main>.Instance.eventQueue.Lock();
        }

        public override void UnlockEvent()
        {
            SingletonBehaviour<President.App.Main>.Instance.eventQueue.Unlock();
        }

        /// <summary>
        /// Combines the areas of the main temporary model and every material into one rectangle and
        /// checks it together with their source models; GenerateUpdate is enumerated once for each
        /// argument.
        /// </summary>
        protected override CheckPlacableResult isPlacable 
        { get {
            return facade.IsPlacable(
                RectArea.Combine(GenerateUpdate().Select(x=>x.second.GetArea())),
                GenerateUpdate().Select(x=>x.first).Cast<IBuildingModel>(),
                false,
                false
            );
        } }

        public void Initialize(Building building, bool isDrag) {
            // A building picked as a promotion material is swapped for its base building, so the
            // whole group is moved from the base.
            if (building.buildingModel.toBePromotedAsMaterial)
            {
                building = facade.Retrieve(building.buildingModel.basePromotionModel);
            }

            m_building = building;
            m_building.Hide();
            m_building.BackBuildingViewController.isForcedAlpha = true;

            // Base initialisation from the building param; m_model is used right after this, so it
            // must exist once the call returns.
            Initialize(((BuildingModel)building.model).buildingParam);
            // Rotation is a flag, so a rotated source is copied by rotating the fresh model once.
            if (building.buildingModel.rotation) {
                m_model.Rotate();
            }
            m_model.pos = building.model.pos;
            // Position equals the original here, so the distance passed to GetMovingPrice is 0.
            m_model.movingCost = movingPrice;

            m_initFrame = Time.frameCount;
            if (building.buildingModel.toBePromoted) {
                // Materials are looked up in the current user's building list and each gets its
                // own PromotionMaterial wrapper.
                foreach (BuildingModel m in building.buildingModel.promotion.GetMaterials(Session.current.user.buildings)) {
                    m_materials.Add(new PromotionMaterial(facade, m));
                }
            }

            ForEachBuilding(x => x.animationPlayer.PlayLiftUpAnimation());

            // When opened by a drag, pending UI processing is cleared and input switches from the
            // held building to the temporary one, so the drag continues on the copy.
            if (isDrag) {
                GameUI.Instance.ProcessClear();
                gridInput.holdingBuilding = null;
                gridInput.StartMove(m_temporaryBuilding);
            }

            m_enableTapMove = !isDrag;

            Initialize();
        }

        protected void Initialize()
        {
            // Sentinel read by UpdatePosition: the first call only records the position and does
            // not shift the materials, which already sit at their own positions.
            m_lastPos = new Vector2(-1f, -1f);

            ShowUI();
            UpdateState();

            m_temporaryBuilding.GetComponent<BuildingHandlers.MoveArrowViewController>().Show();
            // Collider is enlarged by a factor of 1 + 1/max(shape.x, shape.y), matching the
            // multiplier in SetColliderPosition.
            m_temporaryBuilding.sprite.SetColliderScale(Vector3.one * (1 + 1 / Mathf.Max(m_model.shape.x, m_model.shape.y)));

            SetColliderPosition();

            Singleton<MobController>.Instance.HideAllMob();
            Singleton<SoundManager>.Instance.PlaySE("049_e_build_lift");

            UpdatePosition();
        }

        protected override void SetupInputMode()
        {
            gridInput.SetMode(true, true, true, true, true);

            // Paired with RemoveFilter in LeaveImpl; the same level and key must be used in both
            // places.
            SingletonBehaviour<GUIEventQueue>.Instance.SetFilter(movingPermissionLevel, "default");

            // Each subscription is removed in LeaveImpl; a missing removal would keep this mover
            // reacting after it has left.
            gridInput.OnSelectBuilding += OnSelect;
            gridInput.OnSelectField += OnSelectField;
            gridInput.OnGrabBuilding += OnGrab;
            gridInput.OnRelease += OnRelease;
            
            // Buttons are bound by method name string, so these names must match the handler
            // methods below exactly.
            InjectHandler(GameUI.Instance.ConstructButton.Attept, "__OnAttept");
            InjectHandler(GameUI.Instance.ConstructButton.Cancel, "__OnCancel");
            InjectHandler(GameUI.Instance.ConstructButton.Rotation, "__OnRotate");
            InjectHandler(GameUI.Instance.ConstructButton.Storage, "__OnStorage");
            InjectHandler(GameUI.Instance.ConstructButton.Stop, "__OnStop");
            InjectHandler(GameUI.Instance.ConstructButton.CompleteNow, "__OnCompleteNow");
            GameUI.Instance.ConstructButton.RequestFrameIn();

        }

        protected override void LeaveImpl()
        {
            // Teardown order: materials and effects go first, then input and filters, then the
            // real building is restored, and the temporary objects are destroyed last, before
            // base.LeaveImpl.
            m_materials.ForEach(x => x.Dispose());
            DismissEffects();
            HideUI();

            SingletonBehaviour<GUIEventQueue>.Instance.RemoveFilter(movingPermissionLevel, "default");

            gridInput.moveTarget = null;
            gridInput.OnSelectBuilding -= OnSelect;
            gridInput.OnSelectField -= OnSelectField;
            gridInput.OnGrabBuilding -= OnGrab;
            gridInput.OnRelease -= OnRelease;

            Singleton<MobController>.Instance.ShowAllMob();

            // Emits NONE on the source model and records it in changedBuildings.
            if (sourceModel as BuildingModel != null)
            {
                (sourceModel as BuildingModel).Emit(BuildingModel.EventType.NONE);
                currentUser.population.changedBuildings.Add(sourceModel as BuildingModel);
            }

            if (m_building != null)
            {
                // Undoes the Hide and the forced alpha from Initialize and recomputes the ground
                // color for the building's current state.
                m_building.Show();
                var bvc = m_building.GetComponent<BackBuildingViewController>();
                bvc.isForcedAlpha = false;
                bvc.groundColor = bvc.GetGroundColor();
            }

            UnityEngine.Object.Destroy(m_temporaryBuilding.gameObject);
            UnityEngine.Object.Destroy(m_temporaryGround.gameObject);

            base.LeaveImpl();
        }

        /// <summary>
        /// Valid only after Initialize has set m_building.
        /// </summary>
        protected override IBuildingModel sourceModel { get { return m_building.model; } }

        protected virtual CheckBuyableResult isBuyable
        {
            get {
                return CheckBuyableResult.FromPayableResult(facade.currentUser.IsPayable(movingPrice));
            }
        }

        protected virtual PriceModel movingPrice
        {
            get
            {
                var oldpos = m_building.buildingModel.pos;
                var newpos = m_model.pos;

                // Manhattan distance in grid cells, truncated to int; moving from (3,5) to (6,2)
                // gives 3 + 3 = 6.
                var length = (int)(Mathf.Abs(oldpos.x - newpos.x) + Mathf.Abs(oldpos.y - newpos.y));

                return facade.session.GetMovingPrice(m_building.buildingModel, length);
            }
        }

        protected virtual void OnGrab(Building building, Vector2 screenPos)
        {
            if (m_temporaryBuilding == null) { return; }
            // A grab on anything other than the temporary building clears m_grabbing.
            bool grab = building == m_temporaryBuilding;
            if (!m_grabbing && grab)
            {
                // The offset is taken only when a grab starts, not on every grab event while
                // already grabbing.
                Vector3 point = gridCamera.ScreenToWorld(screenPos);
                var building_origin = GridFacade.GridToWorld(building.pos);
                m_grabOffset = building_origin - point;
                m_grabOffset.z = 0;
            }
            m_grabbing = grab;
        }

        protected virtual void OnRelease()
        {
            if (!m_grabbing) { return; }
            m_grabbing = false;
            // After the first drag ends, tapping the field may also move the building.
            m_enableTapMove = true;

            var placable = isPlacable;
            var buyable = isBuyable;

            // Placement failure is reported in preference to a cost failure; the buttons are
            // framed in again whatever the result.
            if (!placable.succeeded) {
                Singleton<AlertLog>.I.AddMessage(placable.GetMsg());
                Singleton<SoundManager>.Instance.PlaySE("003_tap_error");
            }
            else if (!buyable.succeeded) {
                Singleton<AlertLog>.I.AddMessage(buyable.GetMsg());
                Singleton<SoundManager>.Instance.PlaySE("003_tap_error");
            }

            GameUI.Instance.ConstructButton.FrameIn();
        }

        protected virtual void OnSelectField(global::Grid g)
        {
            if (!m_enableTapMove)
            {
                return;
            }
            // 移動中にアゲてツギにセットした瞬間にセットが反映されるのを防止
            if (m_initFrame == Time.frameCount) {
                return;
            }
            
            if (g == null) {
                return;
            }
            
            // The tapped cell goes to world space and back to grid space, then ClampPosition
            // limits it before it is stored as floatPos.
            var grid = new Vector3(g.X, g.Y);
            var world = GridFacade.GridToWorld(grid);

            var clicked = GridFacade.WorldToGrid(world);
            m_model.floatPos = ClampPosition(clicked);
            
            UpdatePosition();

            // The camera follows the new position with a 0.2 linear tween.
            gridCamera.MoveTo(GridFacade.GridToWorld(m_model.floatPos), 0.2f, Methods.linear);
            
            // Cost and state are refreshed only after the position has been applied.
            m_model.movingCost = movingPrice;

            RequestUpdateState();
        }

        protected virtual void OnSelect(Building obj) {
            if(obj != null) {
                // Uses the first recorded touch and rounds it to the nearest cell, so a tap on a
                // building moves like a field tap; (4.6, 2.3) becomes (5, 2).
                var touchPos = gridCamera.ScreenToWorld(gridInput.lastTouches[0].position);
                var grid = GridFacade.WorldToGrid(touchPos);
                grid.x = Mathf.Round(grid.x);
                grid.y = Mathf.Round(grid.y);
                OnSelectField(new global::Grid((int)grid.x, (int)grid.y));
            }
        }
        protected virtual void __OnAttept () {
            var placable = isPlacable;
            var buyable = isBuyable;

            if (!placable.succeeded || !buyable.succeeded) {
                // If both checks fail, the placement message is shown.
                var msg = placable.succeeded ? buyable.GetMsg() : placable.GetMsg();

                Singleton<AlertLog>.I.AddMessage(msg);
                Singleton<SoundManager>.Instance.PlaySE("003_tap_error");

                return;
            }

            // The arrows are closed before Attept, which leaves the mode through StartNormal.
            PlayDropAction();
            m_temporaryBuilding.GetComponent<BuildingHandlers.MoveArrowViewController>().Close();
            Attept();
        }

        protected virtual void Attept () {
            // Commits every source/temporary pair in one call at the current moving price, then
            // returns the facade to normal mode.
            facade.Modify(GenerateUpdate().ToList(), movingPrice);
            facade.StartNormal();
        }

        protected override IEnumerable<IBuildingMoving> GenerateMovings()
        {
            // Materials are appended after the base movings.
            return base.GenerateMovings().Concat(m_materials.Cast<IBuildingMoving>());
        }

        protected override IEnumerable<CTuple<Building, IBuildingModel>> GeneratePairs()
        {
            // The main building comes first, then each material, in the same order as
            // GenerateUpdate.
            yield return CTuple.Create<Building, IBuildingModel>(m_temporaryBuilding, sourceModel);
            foreach (PromotionMaterial m in m_materials) {
                yield return CTuple.Create<Building, IBuildingModel>(m.building, m.source);
            }
        }

        /// <summary>
        /// Pairs of source and temporary models, main first; used both for the placement check and
        /// for the commit.
        /// </summary>
        IEnumerable<CTuple<BuildingModel, TemporaryBuildingModel>> GenerateUpdate()
        {
            yield return CTuple.Create(sourceModel as BuildingModel, m_model);
            foreach (PromotionMaterial m in m_materials)
            {
                yield return CTuple.Create(m.source, m.model);
            }
        }

        protected bool IsMoving
        {
            get
            {
                var buildings = GenerateMovings();
                // Compares integer-truncated coordinates, so moves within the same whole cell do
                // not count.
                return buildings.Any(bm => (int)bm.source.pos.x != (int)bm.pos.x || (int)bm.source.pos.y != (int)bm.pos.y);
            }
        }

        protected virtual void __OnCancel () {
            facade.StartNormal();
        }

        protected virtual void __OnRotate () {
            // Each material's offset from the main model is rotated about the main position, then
            // the material itself is rotated, so the group turns as one piece.
            foreach (var m in m_materials) {
                var rel = m.model.pos - m_model.pos;
                m.model.pos = m_model.pos + rel.Rotate(true);
                m.model.Rotate();
            }

            m_model.Rotate();
            // The collider offset depends on rotation, so it is recomputed after the turn.
            SetColliderPosition();
            RequestUpdateState();

            Singleton<SoundManager>.Instance.PlaySE("051_e_build_rotate");
        }

        protected virtual void __OnStorage() {
            // Storage needs the building to be removable and its def to be storable; each refusal
            // logs a message and plays the error sound.
            var removable = facade.IsRemovable(m_building);
            if (!removable) {
                Singleton<AlertLog>.I.AddMessage(removable.GetMsg());
                Singleton<SoundManager>.Instance.PlaySE("003_tap_error");
                return;
            }
            var def = m_model.def;

            if(!def.isStorable) {
                Singleton<AlertLog>.I.AddMessage(GameString.GetString(Message.Common_msg.BUILDING_ERROR_FAILED_BY_STORABLE));
                Singleton<SoundManager>.Instance.PlaySE("003_tap_error");
                return;
            }
            
            // The store happens only inside the TryStorage callback, and the mover leaves only
            // after storing.
            m_building.TryStorage(false, () => {
                m_building.Store();
                facade.StartNormal();
            });
        }
        
        protected virtual void __OnStop() {
            HideUI();
            // The UI is hidden while the confirm panel is open; OK cancels the build and leaves,
            // while Cancel brings the UI back.
            SingletonBehaviour<President.Views.PanelManager>.Instance.Show<PanelGeneralConfirm>("GeneralConfirmPanel", p => {
                p.message = GameString.GetString(Message.Common_msg.CONFIRM_BUILDING_CANCEL);
                p.OnOk += delegate {
                    m_building.CancelBuild();
                    facade.StartNormal();
                };
                p.OnCancel += delegate
                {
                    ShowUI();
                };
            });
        }

        protected virtual void __OnCompleteNow()
        {
            HideUI();
            PanelConfirmBoostBuilding panel = null;
            Panel confirmPanel = null;
            // panel is assigned after Show returns, but the closures use it only when the buttons
            // are pressed later.
            panel = SingletonBehaviour<President.Views.PanelManager>.Instance.Show<PanelConfirmBoostBuilding>("ConfirmBoostBuildingPanel", p =>
            {
                p.SetBuildingData(m_building);
                p.OnOk += delegate
                {
                    // A second confirmation is required before spending; its cancel callback is
                    // empty, so declining leaves the boost panel open.
                    confirmPanel = GameUI.Instance.ShowConfirmPanel(GameString.GetString(Message.Common_msg.CONFIRM_CONSUME_GOLD_COMMON), () => 
                    {
                        panel.Hide();
                        m_building.CompleteNow();
                        facade.StartNormal();
                    }, () =>
                    {
                    });

                    // 確認画面を管轄して、画面が一枚減った時にコントロールできるようにする
                    SingletonBehaviour<President.App.Main>.Instance.GetState().panels.Manage(confirmPanel);
                };
                p.OnCancel += delegate
                {
                    // Also closes the gold confirmation if it is still available, then restores
                    // the UI.
                    panel.Hide();
                    if(null != confirmPanel && confirmPanel.isAvailable)
                    {
                        confirmPanel.Hide();
                    }
                    ShowUI();
                };
            
                bool ticketExists = facade.currentUser.items.tickets[President.Models.Defs.ItemDef.TYPE.TICKET ].Any();
            // The ticket button is active only when the user has tickets and no tutorial is
            // running.
            p.SetActibeTicketButton(ticketExists && !SingletonBehaviour<Tutorial.TutorialController>.Instance.processing);
            
            p.OnUseTicket += delegate
                {
                    panel.Hide();
                    GameUI.Instance.ShowUseTicket(m_building, false);
                };
            });
            // The panel closes only through the explicit Hide calls in its handlers.
            panel.dontHideAutomatically = true;

            // 強制的にパネル管理下に入れる
            SingletonBehaviour<President.App.Main>.Instance.GetState().panels.Manage(panel);
        }

        /// <summary>
        /// These four overrides extend the base iteration and flag to every promotion material.
        /// </summary>
        protected override void ForEachBuilding(Action<Building> action)
        {
            base.ForEachBuilding(action);
            m_materials.ForEach(x => action(x.building));
        }
        protected override void ForEachGround(Action<FieldRange> action)
        {
            base.ForEachGround(action);
            m_materials.ForEach(x => action(x.ground));
        }
        protected override void ForEachModel(Action<TemporaryBuildingModel> action)
        {
            base.ForEachModel(action);
            m_materials.ForEach(x => action(x.model));
        }
        protected override void SetPlacable(bool flag)
        {
            base.SetPlacable(flag);
            m_materials.ForEach(x => x.model.SetPlacable(flag));
        }

        protected virtual void ShowUI () {
            // The ctrl button is hidden for roads.
            GameUI.Instance.ConstructButton.Show(ctrl: !m_temporaryBuilding.model.isRoad);
        }

        protected virtual void HideUI () {
            GameUI.Instance.ConstructButton.Hide();
        }


        protected virtual void SetColliderPosition() {
			// Collider offset along x, plus a y shift when rotated; for shape 2x1 the multiplier
			// is 1.5, so unrotated i = ((1+1)*2-1)*0.5-0.5 = 1 giving (-25,0,0), and rotated i =
			// ((2-1)*2-1)*0.5-0.5 = 0 giving (0,12.5,0).
			var multiplier = 1f + 1f/Mathf.Max(m_model.shape.x, m_model.shape.y);
            float i;
            if (!m_model.rotation)
            {
                i = ((Mathf.Min(m_model.shape.x, m_model.shape.y) + Mathf.Abs(m_model.shape.x - m_model.shape.y)) * 2 - 1) * (multiplier - 1) - (multiplier - 1);
            }
            else
            {
                i = ((Mathf.Max(m_model.shape.x, m_model.shape.y) - Mathf.Abs(m_model.shape.x - m_model.shape.y)) * 2 - 1) * (multiplier - 1) - (multiplier - 1);
            }
            var v = m_model.rotation ? 
                new Vector3(i * -25, -( m_model.shape.y - m_model.shape.x ) * 12.5f, 0):
                new Vector3(i * -25, 0, 0);

            m_temporaryBuilding.sprite.SetColliderPosition(v);
        }

        protected virtual void LateUpdate() {
            // Runs in LateUpdate each frame while grabbing, following the first touch plus the
            // grab offset.
            if (!m_grabbing) { return; }
            if (gridInput.lastTouches == null || gridInput.lastTouches.Length == 0) { return; } 
            var touchPos = gridInput.lastTouches[0].position;
            Vector3 world = gridCamera.ScreenToWorld(touchPos);
            world += m_grabOffset;
            var grid = GridFacade.WorldToGrid(world);
            m_model.floatPos = ClampPosition(grid);
            // Cost, state and the move sound are updated only when the position actually changed.
            if (!UpdatePosition()) { return; }
            m_model.movingCost = movingPrice;
            RequestUpdateState();
		    Singleton<SoundManager>.Instance.PlaySE("050_e_build_move");
        }

        /// <summary>
        /// Returns false when m_model.pos equals the last applied position; otherwise moves every
        /// material by the same delta, skipping the shift on the sentinel, so from (3,4) to (5,4)
        /// each material moves +2 in x.
        /// </summary>
        private bool UpdatePosition() {
            if (m_lastPos == m_model.pos) {
                return false;
            }
            var move = m_model.pos - m_lastPos;

            if (m_lastPos != new Vector2(-1f, -1f)) {
                foreach (var m in m_materials) {
                    m.model.pos += move;
                }
            }
            m_lastPos = m_model.pos;
            return true;
        }
    }
}
