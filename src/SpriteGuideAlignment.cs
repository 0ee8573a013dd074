/*
 * Three options numbered 0 to 2; DO_NOT_ALIGN is the default.
 */
namespace President {

	public enum SpriteGuideAlignment {
		DO_NOT_ALIGN,
		ALIGN_LEFT,
		ALIGN_RIGHT,
	}
}
