/*
 * Exposes one read-only int giving the compatible version.
 */
namespace President.Models {
	public interface IHasCompatibleVersion {

		int compatibleVersion { get; }
	}

}
