/*
 * Waits for the player to pick a building to move: a tap on a movable building starts
 * facade.StartMove without drag. Initialize refreshes the user's temporary resources and
 * subscribes to building selection, and LeaveImpl removes that subscription and the event filter.
 */
using UnityEngine;

using System;

using President.Tweening;

namespace President.Grid
{
    public class BuildingMovingSelector : GridManipulator
    {
        public void Initialize()
        {
            UpdateResources();

            gridInput.OnSelectBuilding += OnSelect;
            gridInput.moveTarget = null;
        }

        void UpdateResources()
        {
            var user = SingletonBehaviour<GridFacade>.Instance.currentUser;
            user.buildings.UpdateResourcesTemporary(user);
        }

        protected override void SetupInputMode()
        {
            SingletonBehaviour<LayerManager>.Instance.PlottingMode();
            gridInput.SetMode(false, true, true, true, true);

            SingletonBehaviour<GUIEventQueue>.Instance.SetFilter(movingPermissionLevel, "default");
        }

        protected void OnSelect(Building building) {
            // Taps on empty ground or on unmovable buildings are ignored.
            if (building == null || !building.isMoveable) { return; }
            facade.StartMove(building, isDrag: false);
        }

        System.Action<Vector2, bool, bool> CreateHandler(Building building, GridFacade facade)
        {
            return (pos, rotate, cancel) =>
            {
                GameUI.Instance.BuildingModify(null);
            };
        }

        protected override void LeaveImpl()
        {
            gridInput.OnSelectBuilding -= OnSelect;

            SingletonBehaviour<GUIEventQueue>.Instance.RemoveFilter(movingPermissionLevel, "default");
            base.LeaveImpl();
        }

        /// <summary>
        /// Routes a button's press to a method of this object by name.
        /// </summary>
        protected void InjectHandler(Button button, string handler)
        {
            button.Receiver = gameObject;
            button.Method = handler;
        }
    }
}
