using System;

namespace President {
	///<summary>
	/// ローカル通知を表すclass.
	/// </summary>
	public interface ILocalNotification {

		///<summary>
		/// Idを指定します. これはAndroidで使っている.
		/// </summary>
		int id { get; }

		///<summary>
		/// 通知日時を指定します.
		/// </summary>
		DateTime invokeDate { get; }

		///<summary>
		/// 表示するメッセージ.
		/// \nで改行してください.
		/// </summary>
		string message { get; }

		///<summary>
		/// タップした時に開くURLを指定します. 
		/// </summary>
		string url { get; }
	}
}
