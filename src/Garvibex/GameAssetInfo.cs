/*
 * Describes one asset file: its name, version, save folder and path, and the names of the files it
 * depends on.
 */
using System.Collections.Generic;

namespace Garvibex
{
    public class GameAssetInfo
    {
        public string FileName;
        public string FileVersion;
        public AssetSaveFolder SaveFolder;
        public string SavePath;
        public List<string> Dependencies;

        public GameAssetInfo()
        {
        }

        public GameAssetInfo(GameAssetInfo info)
        {
            FileName = info.FileName;
            FileVersion = info.FileVersion;
            SaveFolder = info.SaveFolder;
            SavePath = info.SavePath;
            // The copy shares the same Dependencies list, so adding to it through either object
            // changes both.
            Dependencies = info.Dependencies;
        }
    }
}
