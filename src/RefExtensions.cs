/*
 * Treats a null reference, or one whose id is 0, as empty.
 */
namespace President
{
    public static class RefExtensions
    {
        public static bool IsEmpty(this Ref reference)
        {
            return reference == null || reference.id == 0;
        }
    }
}
