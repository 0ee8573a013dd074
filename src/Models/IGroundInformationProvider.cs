/*
 * Callers that omit isCheckSea pass false, because the default value is compiled into each call
 * site.
 */
namespace President.Models {
	public interface IGroundInformationProvider {

		///<summary>
		/// 引数を指定して地形属性を探す
		///</summary>
		GroundType GetAt(int x, int y, bool isCheckSea = false);
	}
}
