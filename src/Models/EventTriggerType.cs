/*
 * NONE is 0 and the default, followed by five trigger kinds related to capture.
 */
namespace President.Models {
	public enum EventTriggerType {
		NONE,
		CAPTURE_FIRST,
		CAPTURE_AMOUNT,
		CAPTURE_GENRE_COMPLETE,
		CAPTURE_ALL_COMPLETE,
		CAPTURE_EVOLUTION,
		
	}

}
