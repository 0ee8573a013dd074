using President.Models;

namespace President.Grid
{
	/// <summary>
	/// How a building view is made and drawn. Normal views of the city come from the prefab cache
	/// and follow the back-building view; temporary ones (previews, effects, views shown in the
	/// UI) are instantiated and destroyed, keep their sprites loaded and are drawn unbatched.
	/// </summary>
	public class BuildingConfig
	{
		/// <summary>
		/// Instantiated from the temporary-building prefab and destroyed, not cached.
		/// </summary>
		public bool temporary;

		/// <summary>
		/// Made from the object-building prefab (buildings whose def is an object).
		/// </summary>
		public bool obj;

		/// <summary>
		/// Takes part in the back-building view mode.
		/// </summary>
		public bool useBackView;

		/// <summary>
		/// Its sprites are let go while it is not visible.
		/// </summary>
		public bool unload;

		/// <summary>
		/// Its sprites are used as loaded, without the sprite packer.
		/// </summary>
		public bool unpack;

		/// <summary>
		/// Its sprite segments are drawn batched with the other buildings.
		/// </summary>
		public bool batched;

		/// <summary>
		/// A building of the city.
		/// </summary>
		public static BuildingConfig GetNormal(IBuildingModel model)
		{
			return new BuildingConfig
			{
				temporary = model is TemporaryBuildingModel,
				obj = model.def != null && model.def.isObject,
				useBackView = true,
				unload = true,
				unpack = false,
				batched = true,
			};
		}

		/// <summary>
		/// A copy of a building shown outside the city (in a panel or an effect over the UI).
		/// </summary>
		public static BuildingConfig External
		{
			get
			{
				return new BuildingConfig
				{
					temporary = true,
					useBackView = false,
					unload = false,
					unpack = true,
					batched = false,
				};
			}
		}

		/// <summary>
		/// A preview or decoration placed by a GridDecorator.
		/// </summary>
		public static BuildingConfig Effect
		{
			get
			{
				return new BuildingConfig
				{
					temporary = true,
					useBackView = false,
					unload = false,
					unpack = false,
					batched = false,
				};
			}
		}

		/// <summary>
		/// A special building placed in the city for an event (the gold mine), drawn like the
		/// city's buildings.
		/// </summary>
		public static BuildingConfig Special
		{
			get
			{
				return new BuildingConfig
				{
					temporary = true,
					useBackView = true,
					unload = false,
					unpack = false,
					batched = true,
				};
			}
		}
	}
}
