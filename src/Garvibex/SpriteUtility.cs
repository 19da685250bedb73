using System.Collections.Generic;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex
{
    /// <summary>
    /// Loads the game's sprites by name and keeps them until Clear. A sprite listed in ResourcesFileInfo
    /// (AssetManager.GameAssetInfos) loads from its path there; any other name loads from Resources as it is.
    /// </summary>
    public static class SpriteUtility
    {
        /// <summary>
        /// Keyed by the name asked for, not the path. Only found sprites are stored, so a missing
        /// name is loaded again on every call.
        /// </summary>
        private static Dictionary<string, Sprite> m_SpriteCache = new Dictionary<string, Sprite>();

        public static Sprite GetSprite(string name)
        {
            Sprite sprite = LoadSprite(name);
            // A null or empty name returns null without a warning.
            if (sprite == null && !string.IsNullOrEmpty(name))
            {
                GameDebug.LogWarning("Sprite not found: " + name);
            }
            return sprite;
        }

        /// <summary>
        /// The portrait of the given index: the profile sprite of the hero that GameConfigData lists there.
        /// </summary>
        public static Sprite GetPortrait(int iconIndex)
        {
            return GetSprite(GameConfigDataManager.Instance.GetIconStr(iconIndex));
        }

        /// <summary>
        /// Sets the image to the sprite of the player's language (name_EN, name_TC, or the name itself).
        /// </summary>
        public static void GetLocalizeSprite(Image image, string name, bool setNativeSize = false)
        {
            if (image == null || string.IsNullOrEmpty(name))
            {
                return;
            }

            // The language-specific name is tried first, then the plain name. Only the fallback
            // warns, and the image gets null if neither loads.
            Sprite sprite = LoadSprite(GameUtility.GetLocalizeImageName(name));
            if (sprite == null)
            {
                sprite = GetSprite(name);
            }
            image.sprite = sprite;
            if (setNativeSize && sprite != null)
            {
                image.SetNativeSize();
            }
        }

        public static void CacheSprite(string name)
        {
            GetSprite(name);
        }

        public static void CacheSprite(List<string> names)
        {
            if (names == null)
            {
                return;
            }
            for (int i = 0; i < names.Count; i++)
            {
                GetSprite(names[i]);
            }
        }

        public static void Clear()
        {
            // Drops the references only and does not unload the sprites.
            m_SpriteCache.Clear();
        }

        private static Sprite LoadSprite(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            Sprite sprite;
            // A cached sprite that Unity has destroyed compares equal to null, so it is loaded
            // again.
            if (m_SpriteCache.TryGetValue(name, out sprite) && sprite != null)
            {
                return sprite;
            }

            sprite = Resources.Load<Sprite>(GetSpritePath(name));
            if (sprite != null)
            {
                m_SpriteCache[name] = sprite;
            }
            return sprite;
        }

        private static string GetSpritePath(string name)
        {
            GameAssetInfo info;
            // A listed name with an empty SavePath falls back to the name itself as the Resources
            // path.
            if (Singleton<AssetManager>.Instance.GameAssetInfos.TryGetValue(name, out info) && !string.IsNullOrEmpty(info.SavePath))
            {
                return info.SavePath;
            }
            return name;
        }
    }
}
