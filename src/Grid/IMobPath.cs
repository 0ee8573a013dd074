/*
 * A path node is initialized from a grid vector and then reports its position and its angle to
 * another node. It gives its near nodes and all reachable nodes from a grid, accepts an offset,
 * and compares with Equals.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace President.Grid {
	public interface IMobPath {

		void Initialize(Vector3 grid);

		Vector3 GetPosition();
		float GetAngle(IMobPath p);
		IEnumerable<IMobPath> NearPath();
		IEnumerable<IMobPath> GetAllPath(Vector3 grid);

		void SetOffset(Vector3 offset);

		bool Equals(IMobPath p);
	}
}
