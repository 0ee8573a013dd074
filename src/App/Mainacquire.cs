using UnityEngine;
using President.App;



namespace President.App{
	/// <summary>
	/// MainSceneで実行されます。MainSceneを起動して、MainSceneに戻ってくるものを想定してます。
	/// </summary>
	public class MainAcquire : MonoBehaviour {


		/// <summary>
		/// Main.Instance shows whether this scene was reached through main; null means main gets
		/// loaded.
		/// </summary>
		void Awake ()
		{

			//MainScene を経由していない場合
			if(Main.Instance == null)
			{
				//mainScene を呼び出します
				Application.LoadLevel("main");
			}




		}


	}
}
