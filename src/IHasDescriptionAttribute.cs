/*
 * Exposes a read-only description string for an attribute.
 */
namespace President {
	public interface IHasDescriptionAttribute {

		string description { get; }
	}
}
