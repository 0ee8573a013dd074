/*
 * Spotlight shapes DEFAULT, CIRCLE and QUAD, implicitly numbered 0 to 2.
 */
namespace President.Tutorial.Defs
{
    public enum SpotlightShapeType
    {
        DEFAULT,
        CIRCLE,
        QUAD,
    }
}
