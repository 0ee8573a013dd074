/*
 * Maps building shapes and waterway connectivity to graphics resource names. Still construction
 * images come from a fixed table keyed by two-digit shape codes, and any unknown key falls back to
 * entry 11. The 16 waterway images are built once in the constructor, one per 4-bit index. Broken
 * images are named on demand from the two shape sizes.
 */
using System.Collections.Generic;


namespace President.Models
{
	public class ConstantBuildingImages : Singleton<ConstantBuildingImages>
	{
		public const string BROKEN_FORMAT = "CB_bl_Broken{0}{1}_A_01_001_{2}";

		public readonly Dictionary<int, GraphicsResourceRepresentation> ConstructionImages 
			= new Dictionary<int, GraphicsResourceRepresentation>
		{
				{ 11 , new GraphicsResourceRepresentation("CB_bl_Still11_A_01_001_L") } ,
				{ 12 , new GraphicsResourceRepresentation("CB_bl_Still21_A_01_001_L") } ,
				{ 13 , new GraphicsResourceRepresentation("CB_bl_Still31_A_01_001_L") } ,

				{ 21 , new GraphicsResourceRepresentation("CB_bl_Still21_A_01_001_R") } ,
				{ 31 , new GraphicsResourceRepresentation("CB_bl_Still31_A_01_001_R") } ,

				{ 22 , new GraphicsResourceRepresentation("CB_bl_Still22_A_01_001_L") } ,
				{ 23 , new GraphicsResourceRepresentation("CB_bl_Still32_A_01_001_L") } ,
				{ 32 , new GraphicsResourceRepresentation("CB_bl_Still32_A_01_001_R") } ,
				{ 33 , new GraphicsResourceRepresentation("CB_bl_Still33_A_01_001_L") } ,

				{ 24 , new GraphicsResourceRepresentation("CB_bl_Still42_A_01_001_L") } ,
				{ 42 , new GraphicsResourceRepresentation("CB_bl_Still42_A_01_001_R") } ,
				{ 34 , new GraphicsResourceRepresentation("CB_bl_Still43_A_01_001_L") } ,
				{ 43 , new GraphicsResourceRepresentation("CB_bl_Still43_A_01_001_R") } ,

				{ 44 , new GraphicsResourceRepresentation("CB_bl_Still44_A_01_001_L") } ,
		};

		public Dictionary<int, GraphicsResourceRepresentation> WaterwayImages = new Dictionary<int, GraphicsResourceRepresentation>();


		public ConstantBuildingImages() {
			// Index i becomes the four 0/1 digits of the name, from high bit to low, so i = 5
			// yields "CB_rv_0101_A_01_001".
			for (var i = 0; i < 16; i++) {
				WaterwayImages [i] = new GraphicsResourceRepresentation (FormatImage ("CB_rv_{0}{1}{2}{3}_A_01_001", i));
			}
		}

		/// <summary>
		/// Bit 1 is up, 2 right, 4 down and 8 left, but the bool overload packs up into the highest
		/// bit. So connectivity 1 (only up) reads WaterwayImages[8], named with digits "1000".
		/// </summary>
		public GraphicsResourceRepresentation GetWaterway( int connectivity ) {
			return GetWaterway (
				(connectivity & 1) > 0,
				(connectivity & 2) > 0,
				(connectivity & 4) > 0,
				(connectivity & 8) > 0
			);
		}

		public GraphicsResourceRepresentation GetWaterway( bool up, bool right, bool down, bool left ) {
			var direction =
				(up ? 1 << 3 : 0) |
				(right ? 1 << 2 : 0) |
				(down ? 1 << 1 : 0) |
				(left ? 1 << 0 : 0);

			return WaterwayImages [direction];
		}

		/// <summary>
		/// Expects at least two elements and always writes the larger size first. {3,1} gives
		/// "...Broken31..._R", while {1,3} and equal sizes take the "L" suffix.
		/// </summary>
		public GraphicsResourceRepresentation GetBroken( int[] shape ) {
			if (shape [0] > shape [1]) {
				return new GraphicsResourceRepresentation (string.Format (BROKEN_FORMAT, shape [0], shape [1] ,"R"));
			} else {
				return new GraphicsResourceRepresentation (string.Format (BROKEN_FORMAT, shape [1], shape [0] ,"L"));
			}
		}

		public GraphicsResourceRepresentation GetStill( int len ) {
			return ! ConstructionImages.ContainsKey (len) ? ConstructionImages [11] : ConstructionImages [len];
		}
		static string FormatImage(string format, int i) {
			return string.Format (format, (i & 8) == 8 ? 1 : 0, (i & 4) == 4 ? 1 : 0, (i & 2) == 2 ? 1 : 0, (i & 1) == 1 ? 1 : 0);
		}
	}
}
