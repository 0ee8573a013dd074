/*
 * Exposes the read-only PriceModel of an item.
 */
using UnityEngine;

namespace President.Models {
	public interface IHasPrice  {

		PriceModel price { get; } 
	}
}
