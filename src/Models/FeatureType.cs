///<summary>
///挙動を規定する. このフラグによって表示がかわる.
///</summary>
namespace President.Models {
	/// <summary>
	/// Values are implicit, so new flags should be appended at the end to keep existing numbers
	/// stable.
	/// </summary>
	public enum FeatureType {
	
		///<summary>
		/// 移動できるかどうか.
		///</summary>
		MOVE_BUILDING,

		///<summary>
		/// アイテム増産する
		///</summary>
		PRODUCE,

		///<summary>
		/// 生産している品目の変更
		///</summary>
		CHANGE_GENERATE_SPRITE,

		///<summary>
		/// 建築が中止できるかどうか.
		///</summary>
		CANCEL_COMPLETE_BUILDING,

		///<summary>
		/// 売却が可能かどうか
		///</summary>
		SELL_BUILDING,

		///<summary>
		/// ストレージが可能かどうか
		///</summary>
		STORAGE_BUILDING,

		///<summary>
		/// 建設予定地をキャンセルする
		///</summary>
		CANCEL_PLOT,

		///<summary>
		/// 建設予定地を決定する
		///</summary>
		COMMIT_PLOT,

		///<summary>
		/// 回転ボタンの有無
		/// </summary>
		ROTATE_PLOT,

		///<summary>
		/// 仕事を受けられる.
		/// </summary>
		ACCEPT_MISSION,

		///<summary>
		/// 施行位置制限 道路に隣接する.
		/// </summary>
		LIMIT_PLOT_AROUND_ROAD,

		///<summary>
		/// 施行位置制限 家に隣接
		/// </summary>
		LIMIT_PLOT_AROUND_HOUSE,

		///<summary>
		/// 施行位置制限 材料に隣接
		/// </summary>
		LIMIT_PLOT_AROUND_RESOURCES,

		///<summary>
		/// 施行位置制限 特殊条件
		/// </summary>
		LIMIT_PLOT_CUSTOM,

		///<summary>
		/// 強制スキップする
		/// </summary>
		FORCE_BUYOUT_SUCCESS,

		///<summary>
		/// 建物が選択状態になる.
		/// </summary>
		SELECT_BUILDING,

		///<summary>
		/// 建物の選択状態の解除.
		/// </summary>
		UNSELECT_BUILDING,

		///<summary>
		/// フィールドが選択状態になる.
		/// </summary>
		SELECT_FIELD,

		/// <summary>
		/// Has no doc comment; its value is its position in the declaration order.
		/// </summary>
		LIFTUP_ANIMATED_BUTTONS,

		///<summary>
		/// スタッフ確保
		/// </summary>
		GET_STAFF,

		///<summary>
		/// パネルを非表示
		/// </summary>
		HIDE_PANEL,

		///<summary>
		/// 自動でカメラ中心に配置可能場所を表示
		/// </summary>
		AUTO_FOCUS_PLACABLE_POSITION,

		///<summary>
		/// 生成された生物を回収
		/// </summary>
		COLLECT_MOB,

		///<summary>
		/// クエスト達成演出
		/// </summary>
		SHOW_QUEST_CLEAR,

		///<summary>
		/// コスト0購入
		/// </summary>
		BUY_FREE,

		///<summary>
		/// キャラクタのドラッグ可能
		/// </summary>
		DRAG_BUILDING,

		///<summary>
		/// カメラ移動可能
		/// </summary>
		MOVE_CAMERA,

		///<summary>
		/// 建物不足禁止
		/// </summary>
		SHORTAGE_COLLECT,

		///<summary>
		/// GridSystemの入力
		/// </summary>
		GRID_INPUT,

		///<summary>
		/// 収入タイムの入力
		/// </summary>
		COLLECT_INPUT,

		///<summary>
		/// アクティブスキルを使える.
		/// </summary>
		ACTIVE_SKILL,

		///<summary>
		/// 買い取り手数料
		/// </summary>
		BUYOUT,

		///<summary>
		/// ガチャを開く
		/// </summary>
		OPEN_GACHA,

		///<summary>
		/// ゴールドを使って完了させる.
		/// </summary>
		USE_GOLD,
		/// <summary>
		/// COMPLETE_BUILDING, BACK and LEVELUP_BUILDING carry no description; their meaning comes
		/// only from the code that uses them.
		/// </summary>
		COMPLETE_BUILDING,
		BACK,

		LEVELUP_BUILDING,

		///<summary>
		/// 配置予定地ボタン非表示
		/// </summary>
		HIDE_PLOT_BUTTON,
		
		/// <summary>
		/// Appended near the end; members that follow it keep their values only if nothing is
		/// inserted before them.
		/// </summary>
		CREATE_MOB,

		///<summary>
		/// 予約物資倉庫を開くスケジューラー
		/// </summary>
		SCHEDULE_OPEN_BUILDING_STORAGE
	}
}
