// The host's part (stand-in for Unity's player): how scenes and prefabs are built here, since Unity's scene and
// prefab files are not in the project. A scene or prefab is a GameObject carrying the game's component of the same
// name; this table names the exceptions. Serialized fields are filled with blank children by EngineHost.Build.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Garvibex.Player
{
    public static class SceneTable
    {
        // Each scene's root components.
        private static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
        {
            { "Main", new[] { "Scene0Manager" } },
            { "Loading", new[] { "LoadingMain" } },
            { "World", new[] { "WorldMain", "WorldMainPanel" } },
            { "Battle", new[] { "BattleMain" } },
        };

        // Prefabs whose component has another name, and the components one prefab carries together.
        private static readonly Dictionary<string, string[]> Prefabs = new Dictionary<string, string[]>
        {
            { "GameManager", new[] { "GameManager", "GameUIManager", "AudioManager", "ScreenShotManager" } },
            { "GameEndPanel", new[] { "UIGameEndPanel" } },
        };

        private static readonly Dictionary<string, Type> GameTypes = typeof(Garvibex.GameManager).Assembly.GetTypes()
            .Where(t => typeof(Component).IsAssignableFrom(t))
            .GroupBy(t => t.Name)
            .ToDictionary(g => g.Key, g => g.First());

        public static void Install()
        {
            EngineHost.SceneBuilder = BuildScene;
            EngineHost.PrefabResolver = BuildPrefab;
        }

        public static Type FindType(string name)
        {
            Type type;
            return GameTypes.TryGetValue(name, out type) ? type : null;
        }

        private static void BuildScene(string name)
        {
            string[] components;
            if (!Scenes.TryGetValue(name, out components))
            {
                components = new[] { name };
            }
            EngineHost.Build(name, Resolve(components));
        }

        private static GameObject BuildPrefab(string path)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            string[] components;
            if (!Prefabs.TryGetValue(name, out components))
            {
                components = new[] { name };
            }
            Type[] types = Resolve(components);
            return EngineHost.BuildPrefab(name, types);
        }

        private static Type[] Resolve(string[] names)
        {
            return names.Select(FindType).Where(t => t != null).ToArray();
        }
    }
}
