// The host's part (stand-in for Unity's player): how scenes and prefabs are built here, since Unity's scene and
// prefab files are not in the project. A scene or prefab is a GameObject carrying the game's component of the same
// name; this table names the exceptions. Serialized fields are filled with blank children by EngineHost.Build.
// A world map prefab (the one a MapLandData row names) is more than one object: BuildMapLand makes its structure.
using System;
using System.Collections.Generic;
using System.Linq;
using Garvibex.World;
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
            { "World", new[] { "WorldMain", "WorldMainPanel", "UICurrencyPanel" } },
            { "Battle", new[] { "BattleMain" } },
        };

        // Prefabs whose component has another name, and the components one prefab carries together.
        private static readonly Dictionary<string, string[]> Prefabs = new Dictionary<string, string[]>
        {
            { "GameManager", new[] { "GameManager", "GameUIManager", "AudioManager", "AudioSource", "ScreenShotManager" } },
            { "GameEndPanel", new[] { "UIGameEndPanel" } },
            { "LevelCurrent", new[] { "Animator", "Image" } },
        };

        // Values that a scene sets on its components' serialized fields: scene, component, field, value.
        private static readonly object[][] SceneValues =
        {
            new object[] { "Main", "Scene0Manager", "Scene0LoadingTip", new List<int> { 186001, 186002, 186003, 186004, 186005 } },
        };

        // The world map's level-button anchors: how many stand on one land (a quarter turn of the map), and how far
        // from the map's axis.
        private const int AnchorsPerLand = 5;
        private const float AnchorRadius = 100f;

        private static readonly Dictionary<string, Type> GameTypes = typeof(Garvibex.GameManager).Assembly.GetTypes()
            .Concat(typeof(Component).Assembly.GetTypes())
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
            GameObject scene = EngineHost.Build(name, Resolve(components));
            CloseChildPanels(scene);
            foreach (object[] value in SceneValues.Where(v => (string)v[0] == name))
            {
                Component component = scene.GetComponent(FindType((string)value[1]));
                component.GetType().GetField((string)value[2]).SetValue(component, value[3]);
            }
        }

        private static GameObject BuildPrefab(string path)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            MapLandData mapLand = MapLandDataManager.Instance.GetAllData().FirstOrDefault(d => d.MapLandObj == name);
            if (mapLand != null)
            {
                return BuildMapLand(name, mapLand);
            }
            string[] components;
            if (!Prefabs.TryGetValue(name, out components))
            {
                components = new[] { name };
            }
            Type[] types = Resolve(components);
            GameObject prefab = EngineHost.BuildPrefab(name, types);
            CloseChildPanels(prefab);
            return prefab;
        }

        // The world map of one MapLandData row: a MapLandManager whose children are lands (MapLandObj), each a quarter
        // turn of the map, holding in turn the anchors of the buttons the map shows: the start portal (past the first
        // map), one for each level from FromLevel to EndLevel, then the end portal. An anchor is tagged LevelButton,
        // carries a Renderer, and sits on the land at an angle that grows with its place in the land.
        private static GameObject BuildMapLand(string name, MapLandData data)
        {
            GameObject root = EngineHost.BuildPrefab(name, typeof(MapLandManager));
            int count = (data.FromLevel > 1 ? 1 : 0) + (data.EndLevel - data.FromLevel + 1) + 1;
            GameObject land = null;
            for (int i = 0; i < count; i++)
            {
                if (i % AnchorsPerLand == 0)
                {
                    land = EngineHost.BuildPrefab("Land" + (i / AnchorsPerLand + 1), typeof(MapLandObj));
                    land.transform.SetParent(root.transform, false);
                }
                float angle = (i % AnchorsPerLand) * 90f / AnchorsPerLand * Mathf.Deg2Rad;
                GameObject anchor = new GameObject("LevelAnchor" + (i + 1));
                anchor.transform.SetParent(land.transform, false);
                anchor.transform.localPosition = new Vector3(0f, AnchorRadius * Mathf.Sin(angle), AnchorRadius * Mathf.Cos(angle));
                anchor.tag = "LevelButton";
                anchor.AddComponent<MeshRenderer>();
            }
            return root;
        }

        // A panel placed in a scene or prefab starts closed, until the game shows it.
        private static void CloseChildPanels(GameObject root)
        {
            foreach (Component c in root.GetComponentsInChildren<Component>(true))
            {
                if (c.gameObject != root && c.GetType().BaseType != null && c.GetType().BaseType.Name == "UIPanelBase")
                {
                    c.gameObject.SetActive(false);
                }
            }
        }

        private static Type[] Resolve(string[] names)
        {
            return names.Select(FindType).Where(t => t != null).ToArray();
        }
    }
}
