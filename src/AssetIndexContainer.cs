/*
 * Wraps an AssetIndex in a ScriptableObject so AssetIndexHolder can store it as its Unity asset
 * object.
 */
using President.Assets;
using UnityEngine;

namespace President
{
    public class AssetIndexContainer : ScriptableObject
    {
        public AssetIndex assetIndex { get; set; }
    }
}
