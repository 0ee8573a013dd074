/*
 * Indexer contract that adds and removes BuildingModel entries and has Dispose for teardown.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
	public interface IUserBuildingIndexer {
		void Add (BuildingModel model);
		void Remove (BuildingModel model);
		void Dispose();
	}
}
