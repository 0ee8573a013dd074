namespace President.Tutorial.Defs
{
	/// <summary>
	/// チュートリアルのUIタイプを定義する
	/// </summary>
	public enum TutorialUIType
	{
		/// <summary>
		/// Each member carries an explicit value, so appending or reordering must not shift
		/// existing numbers; stored or serialized values would otherwise point at a different
		/// element.
		/// </summary>
		BUILD			= 0,		// メインメニューの建築Tab
		MAP				= 1,		// メインメニューのマップTab
		BUILD_ENTER		= 2,		// かんたん建築のOKボタン
		COMPLETE_NOW		= 3,		// 建築中の建物を一括で完成させるをタップ
		BUILD_CANCEL		= 4,		// 建物購入のキャンセルボタン
		MISSION			= 5,		// ミッションボタン
		MISSION_CLOSE	= 6,		// ミッション画面を閉じる
		BUYOUT			= 7,		// 建物や国家などをスキップ
		RESULT_CLOSE	= 8,		// 大統領バトルのリザルト画面を閉じる
		BUYOUT_ENTER		= 9,		// 完成させるのOK
		PRODUCT_PRODUCE	= 10,	// 専売工場のプロダクトを作る
		FRIEND			= 11,	// フレンドボタン
		FRIEND_SEARCH	= 12,	// フレンド検索の検索実行ボタン
		FOLLOW			= 13,	// フォローするボタン
		INSPECTION		= 14,	// 視察ボタン
		GIFT				= 15,	// ギフトを受け取る
		UPGRADE			= 16,
		RANKUP_ITEM_TAB	= 17,	// 素材タブ
		GACHA_ENTER		= 18,    // ガチャ購入
		PVP				= 19,
		VIEW				= 20,    // 首都に視察へ
		/// <summary>
		/// Numbering runs without gaps from 0 to 30, so a new element should take the next free
		/// value rather than reuse one.
		/// </summary>
		FULL				= 21,    // 満室ボタン
		BOOST_BUILDING_OK		= 22,    // インスタントビルディング（文化建築）
		STORAGE				= 23,
		PVP_INFO				= 24,    // PVP情報とじるボタン
		PVP_INVIOLABLE          = 25, //PVP不可侵のボタン
		CHAT					= 26, //大統領チャットボタン
		PLANT_CENTER			= 27, //植物投稿センター
		SHIPPING                 = 28, //資源出荷ボタン
		USE_SCOOP				= 29, //かっぱらい券使用ボタン
		MALL_FACEICON			= 30, //MALLのフェイスアイコン
	}
}
