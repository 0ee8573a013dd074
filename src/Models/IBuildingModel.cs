using UnityEngine;
using System;

namespace President.Models {
	/// <summary>
	/// Read-only view of a placed building, together with its definition and parameter data.
	/// </summary>
	public interface IBuildingModel : IHasBuildingDef, IHasBuildingParameter {

    /// <summary>
    /// Raised on building state changes with a BuildingModel.Event.
    /// </summary>
    event Action<BuildingModel.Event> OnEvent;
		
		string name { get; }

		bool isRoad { get; }

		bool isRail { get; }

		bool isBridge { get; }

		bool isCollectable { get; }

    /// <summary>
    /// Typed as double, unlike the other numeric members.
    /// </summary>
    double increaseCoin { get; }

		Vector2 pos { get; }

		/// <summary>
		/// The position in hundredths of a cell, as the staff skill effects lay out their copies.
		/// </summary>
		int mapX { get; }
		int mapY { get; }

		/// <summary>
		/// rotation is a bool, so a building has exactly two orientations.
		/// </summary>
		bool rotation { get; }
		/// <summary>
		/// Size of the area that the building's effect covers.
		/// </summary>
		Vector2 effectRange { get; }
    AssetLocation baseAsset { get; }
    AssetLocation materialAsset { get; }

		bool visible { get; }

		/// <summary>
		/// Reference to the owning user rather than the user model itself.
		/// </summary>
		Users.Ref user { get; }
	}
}
