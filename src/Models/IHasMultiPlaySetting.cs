/*
 * Exposes a host string and a token string for multiplayer.
 */
namespace President.Models {

	public interface IHasMultiPlaySetting {

		string host { get; }
		string token { get; }
	}
}
