/*
 * Exposes a List of ItemModel whose contents callers can change.
 */
using System.Collections.Generic;

namespace President.Models {
	public interface IHasConsumeItem {
		List<ItemModel> items { get; }
	}
}
