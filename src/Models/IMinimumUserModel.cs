/*
 * Exposes a read-only int id and a read-only string name.
 */
namespace President.Models {
	public interface IMinimumUserModel {
		int id { get; }
		string name { get; }
	}
}
