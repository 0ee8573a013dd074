/*
 * A holder with no asset whose load finishes at once; it backs AssetHolder.NULL.
 */
using System.Collections;

namespace President {
    internal class NullHolder : AssetHolder {
        public NullHolder()
        {
        }

        public override IEnumerator Load(AssetLocation location, AssetLoadingContext context)
        {
            yield break;
        }

        public override void Unload()
        {
            base.Unload();
        }
    }
}
