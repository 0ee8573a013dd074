/*
 * Treats both null and the AssetHolder.NULL sentinel as an empty holder.
 */
namespace President
{
    static class AssetHolderExtensions
    {
        public static bool IsEmpty(this AssetHolder holder)
        {
            return holder == null || holder == AssetHolder.NULL;
        }
    }
}
