/*
 * Tutorial event kinds, with LEVEL_UP at value 0 as the only member.
 */
namespace President.Tutorial
{
    public enum TutorialEventType
    {
        LEVEL_UP,
    }
}
