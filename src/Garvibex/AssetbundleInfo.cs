/*
 * Holds one asset bundle's name, version, MD5 and length text, plus a size in AssetSize.
 */
using System;
namespace Garvibex
{
    public class AssetbundleInfo
    {
        public string AssetbundleName;
        public string Version;
        public string Md5;
        public string lenght;
        public int AssetSize;

        public AssetbundleInfo()
        {
        }

        /// <summary>
        /// Copies the four strings only, so AssetSize in the copy stays 0.
        /// </summary>
        public AssetbundleInfo(AssetbundleInfo info)
        {
            AssetbundleName = info.AssetbundleName;
            Version = info.Version;
            Md5 = info.Md5;
            lenght = info.lenght;
        }
    }
}
