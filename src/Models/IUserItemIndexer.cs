/*
 * Indexer contract like the building indexer, but for ItemModel entries: Add, Remove and Dispose.
 */
using UnityEngine;
using President.Models;
using President.Models.Defs;

namespace President.Models
{
	public interface IUserItemIndexer {
		void Add (ItemModel item);
		void Remove (ItemModel item);

		void Dispose ();
	}
}
