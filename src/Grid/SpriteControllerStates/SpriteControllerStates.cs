/*
 * Runs the SpriteController's load cycle as lightweight states. InitialState discards the visuals
 * and moves to LoadingState when the building should show, and LoadingState requests the assets,
 * then enters NormalState with the loaded holder. InvisibleState releases its base holder when
 * left, and ToggleSpriteState lets hook visibility changes drive these moves.
 */
using UnityEngine;

namespace President.Grid.SpriteControllerStates
{
    public class Base : LightWeightState<SpriteController>
    {
        protected Logger logger = new Logger("president.grid.sprite_controller_states");

        /// <summary>
        /// Reports hidden unless overridden, so IsVisibleState keeps the sprite hidden while empty,
        /// initial or loading.
        /// </summary>
        public virtual bool isVisible { get { return false; } }

        public Building building { get { return manager.building; } }

        public virtual void ToggleSpriteState()
        {
        }
    }

    public class EmptyState : Base
    {
    }

    public class InitialState : Base
    {
        protected override void EnterImpl()
        {
            manager.Discard();

            // Loads at once only if the building should show; otherwise a later hook change
            // triggers the load.
            this.ToggleSpriteState();
        }

        private void Load()
        {
            this.Enter<LoadingState>();
        }

        public override void ToggleSpriteState()
        {
            if (manager && manager.shouldShow)
            {
                this.Load();
            }
        }
    }

    public class InvalidState : Base
    {
    }

    public class InvisibleState : Base
    {
        private AssetHolder m_baseHolder;

        public void SetHolders(AssetHolder baseHolder)
        {
            m_baseHolder = baseHolder;
        }

        protected override void EnterImpl()
        {
            manager.UpdateVisibility();

            this.ToggleSpriteState();
        }

        protected override void LeaveImpl()
        {
            // The holder must have been set through SetHolders before this state is left.
            m_baseHolder.RequestRelease("default");
        }

        private void Load()
        {
            this.Enter<LoadingState>();
        }

        public override void ToggleSpriteState()
        {
            if (manager && manager.shouldShow)
            {
                this.Load();
            }
        }
    }

    public class LoadingState : Base
    {
        protected override void EnterImpl()
        {
            BuildingSpriteLoader.Instance.Load(
                manager.baseAsset, 
                manager.materialAsset, 
                this.OnLoad,
                manager.building.config.unpack);
        }

        private void OnLoad(BuildingSpriteHolder holder)
        {
            // If the controller was destroyed or another state took over during loading, the
            // holder is released instead of presented.
            if (manager && isActiveState)
            {
                this.Enter<NormalState>(state =>
                    {
                        state.SetHolders(holder);
                    });
            }
            else
            {
                holder.Release();
            }
        }

        private void Invisible()
        {
            this.Enter<InitialState>();
        }

        public override void ToggleSpriteState()
        {
            // While DisableUnloading is true this never fires.
            if (manager && !manager.shouldShow && !SpriteController.DisableUnloading)
            {
                this.Invisible();
            }
        }
    }
}
