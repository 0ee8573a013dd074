/*
 * Exposes an int version, with UpdateVersion and RestoreVersion to change it and set it back.
 */
namespace President.Models {

	public interface IHasVersion { 
		int version { get; }
		void UpdateVersion ();
		void RestoreVersion ();
	}
}
