/*
 * Adds lookup of named entries inside a bundle that is loaded the same way as a single-asset
 * bundle.
 */
using System;
using Ionic.Zip;
using UnityEngine;

namespace President
{
    public class MultiAssetBundleHolder : SingleAssetBundleHolder
    {
        public MultiAssetBundleHolder(Type assetType) : base(assetType, false) { }
        public MultiAssetBundleHolder(AssetBundle bundle) : base(bundle) { }

        static private Logger logger = new Logger("MultiAssetBundleHolder");

        public T LoadAsset<T>(string path) where T : UnityEngine.Object 
        {
            if (m_bundle == null)
            {
                logger.Error("Bundle is null");
                return null;
            }

            // Entries are looked up by bare file name, so "ui/icons/coin.png" becomes "coin". The
            // result is null if the entry is not a T.
            string fName = System.IO.Path.GetFileNameWithoutExtension(path);

            if (!m_bundle.Contains(fName))
            {
                logger.Error("Bundle is not include : " + fName);
                return null;
            }

            return m_bundle.Load(fName) as T;
        }
    }
}
