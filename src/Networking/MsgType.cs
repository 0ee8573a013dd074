using UnityEngine;

namespace President.Networking
{
    public enum MsgType {
		
		/// <summary>
		/// Negative value so it cannot collide with a message sent by the server.
		/// </summary>
		ERROR_CONNECT_FAILED = -1,
		NONE =0,
		CONNECTION =1,//接続
		DISCONNECTION,//切断
		/// <summary>
		/// 3 is skipped; REFRESH through USER follow implicitly, numbered 5 to 15.
		/// </summary>
		ACTION = 4,//アクション
		REFRESH,//リフレッシュ
		COMPLETE_MATCHING, //マッチング完了
		SOCIAL_ROOM,//ソーシャル入室
		MULTI_ROOM,//バトル入室
	    SOCIAL_LEAVE,//ソーシャル退室
		MULTI_LEAVE,//バトル退室
		REQUEST_MESSAGES, //リクエスト一覧
		LOG_MESSAGES,     //LOG一覧

		/// <summary>
		/// Inserting a member here shifts the values of every member after it.
		/// </summary>
		MESSAGE_JOIN_SOCIAL,//メッセージ入室
		MESSAGE_JOIN_MULTI,//メッセージ入室
		USER,
	}
}
