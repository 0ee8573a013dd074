namespace President.Models {
	/// <summary>
	/// Values follow the order NOT_TRIGGER, DURING, COMPLETE (0, 1, 2).
	/// </summary>
	public enum HappeningMobType {
		NOT_TRIGGER,    // パネルにフォーカスしていない状態
		DURING,         // 施設がパネルにフォーカスした or 分からない
		COMPLETE,       // 施設がパネルにフォーカスしてイベント完了状態になった
	}
}
