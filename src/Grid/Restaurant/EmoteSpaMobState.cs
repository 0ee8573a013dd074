namespace President.Grid.Restaurant {
	/**
	 * 入浴中に喜ぶ
	 * Glad in the bath for a while (a tap or 30 seconds of bathing lead here); then the spot is
	 * freed, the full body comes back and the customer heads for the exit. As while bathing, any
	 * event on the bath ends it at once.
	 */
	public class EmoteSpaMobState : BathingMobState {
		private float m_current;
		private float m_duration = 2.5f;

		public override void Enter() {
			mob.message.gladCount += 1;
			mob.message.SetDirty();
			mob.Play("sit_glad");
			base.Enter();
		}

		public override void Move(float delta) {
			m_current += delta;
			mob.Move(delta);
			mob.Roate(135f);
			if (m_current >= m_duration) {
				m_sheet.ReleasePos(m_sheetPos);
				mob.ChangeAsset(mob.orgFilename);
				this.Enter<MoveToExitSpaMobState>();
			}
		}
	}
}
