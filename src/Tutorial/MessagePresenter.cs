/*
 * Three message presenters, PENNY, TALKMAN and BILLBANKS, implicitly numbered 0 to 2.
 */
namespace President.Tutorial {
	public enum MessagePresenter
    {
        PENNY,
        TALKMAN,
        BILLBANKS,
    }
}
