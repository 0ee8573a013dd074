/*
 * Exposes a read-only int team id.
 */
namespace President.Models {
	public interface IHasTeamId {
		int teamId { get; }
	}
}
