/*
 * Visible state of a building sprite controller. Entering it refreshes visibility and presents the
 * held sprite holder, and leaving releases that holder. A toggle switches to InvisibleState once
 * the manager stops wanting to show the sprite.
 */
namespace President.Grid.SpriteControllerStates
{
	using UnityEngine;

	public class NormalState : Base
	{
		private BuildingSpriteHolder m_holder;

		public BuildingSpriteHolder holder
		{
			get { return m_holder; }
			set { m_holder = value; }
		}

		public override bool isVisible
		{
			get { return true; }
		}

		public void SetHolders(BuildingSpriteHolder holder)
		{
			m_holder = holder;
		}

		protected override void EnterImpl()
		{
			manager.UpdateVisibility();
			m_holder.Present(manager);
		}

		protected override void LeaveImpl()
		{
			if (m_holder != null)
			{
				m_holder.Release();
			}
		}

		private void Invisible()
		{
			// The base holder is acquired under "default" and passed to the invisible state
			// through SetHolders.
			var holder = m_holder.baseHolder;
			holder.Acquire("default");
			manager.DiscardSegments();
			Enter<InvisibleState>(x =>
			{
				x.SetHolders(holder);
			});
		}

		public override void ToggleSpriteState()
		{
			if (manager && !manager.shouldShow && !SpriteController.DisableUnloading)
			{
				Invisible();
			}
		}
	}
}
