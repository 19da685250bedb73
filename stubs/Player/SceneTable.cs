// The host's part (stand-in for Unity's player): how scenes and prefabs are built here, since Unity's scene and
// prefab files are not in the project. A scene or prefab is a GameObject carrying the game's component of the same
// name; this table names the exceptions. Serialized fields are filled with blank children by EngineHost.Build.
// A world map prefab (the one a MapLandData row names) is more than one object: BuildMapLand makes its structure.
// What else Unity's prefabs held is made by Furnish: the components that stand beside another, the items of the lists
// that a prefab wired, and the values set on its fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Garvibex.UI;
using Garvibex.World;
using UnityEngine;
using UnityEngine.UI;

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
            { "AvatarRender", new[] { "AvatarRenderItem" } },
        };

        // Values that a scene sets on its components' serialized fields: scene, component, field, value.
        private static readonly object[][] SceneValues =
        {
            new object[] { "Main", "Scene0Manager", "Scene0LoadingTip", new List<int> { 186001, 186002, 186003, 186004, 186005 } },
        };

        // Components that the game's code finds beside another one (GetComponent) on the objects of Unity's prefabs:
        // a hero's avatar draws into a RawImage, a grid stands on a scroll view, a toggle is a button with its image.
        private static readonly Dictionary<string, string[]> Companions = new Dictionary<string, string[]>
        {
            { "AvatarRenderImage", new[] { "RawImage" } },
            { "UGUI_Gird", new[] { "ScrollRect" } },
            { "ToggleBaseItem", new[] { "Image", "Button" } },
        };

        // The items of the lists that a prefab wired: prefab, the object's path under the prefab's root ("" for the
        // root), component, list field, how many items. An item is a child object carrying the list's element type.
        private static readonly object[][] PrefabLists =
        {
            // LevelPanel: one image for each normal block colour; the team shown, the hero and the three heroes that
            // LevelBattlePanel lets on battle; the toggles that sort the heroes (SortType All to Yellow), and the rank
            // panel's (RankType Friend, World).
            new object[] { "LevelPanel", "", "LevelPanel", "m_LevelBlockType", CoreDefine.NORMALTYPES.Length },
            new object[] { "LevelPanel", "", "LevelPanel", "m_CharShowList", 4 },
            new object[] { "LevelPanel", "m_LevelBattlePanel/m_ToggleManager", "ToggleManager", "m_ToggleItem", (int)SortType.Yellow },
            new object[] { "LevelPanel", "m_RankPanel/m_Toggle", "ToggleManager", "m_ToggleItem", (int)RankType.World },
            // UnLockPanel: the three friends whose help unlocks a region.
            new object[] { "UnLockPanel", "", "UnLockPanel", "m_FriendIcon", 3 },
        };

        // Values that a prefab sets on its serialized fields: prefab, path, component, field, value.
        private static readonly object[][] PrefabValues =
        {
            new object[] { "LevelPanel", "m_LevelBattlePanel/m_BattleGird", "UGUI_Gird", "m_ItemPrefabName", "LevelBattlePanelItem" },
            new object[] { "LevelPanel", "m_RankPanel/m_Gird", "UGUI_Gird", "m_ItemPrefabName", "RankItem" },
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
            Furnish(name, scene);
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
            Furnish(name, prefab);
            CloseChildPanels(prefab);
            return prefab;
        }

        // The world map of one MapLandData row: a MapLandManager whose children are lands (MapLandObj), each a quarter
        // turn of the map, whose art node (GameObj) holds in turn the anchors of the buttons the map shows: the start
        // portal (past the first map), one for each level from FromLevel to EndLevel, then the end portal. An anchor is
        // tagged LevelButton, carries a Renderer, and sits on the land at an angle that grows with its place in the land.
        // A land out of view has its art node hidden, so its anchors are not seen, as Unity's camera would not see them.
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
                anchor.transform.SetParent(land.GetComponent<MapLandObj>().GameObj.transform, false);
                anchor.transform.localPosition = new Vector3(0f, AnchorRadius * Mathf.Sin(angle), AnchorRadius * Mathf.Cos(angle));
                anchor.tag = "LevelButton";
                anchor.AddComponent<MeshRenderer>();
            }
            return root;
        }

        // Makes what a scene's or prefab's Unity file held beyond its components: the list items, the field values,
        // then each object's companions (a scroll view's content is a child of its own).
        private static void Furnish(string name, GameObject root)
        {
            foreach (object[] list in PrefabLists.Where(l => (string)l[0] == name))
            {
                Component component = FindComponent(root, (string)list[1], (string)list[2]);
                FieldInfo field = component.GetType().GetField((string)list[3]);
                Type itemType = field.FieldType.GetGenericArguments()[0];
                IList items = (IList)field.GetValue(component);
                for (int i = 0; i < (int)list[4]; i++)
                {
                    GameObject item = EngineHost.BuildPrefab(itemType.Name + (i + 1), itemType);
                    item.transform.SetParent(component.transform, false);
                    items.Add(item.GetComponent(itemType));
                }
            }
            foreach (object[] value in PrefabValues.Where(v => (string)v[0] == name))
            {
                Component component = FindComponent(root, (string)value[1], (string)value[2]);
                component.GetType().GetField((string)value[3]).SetValue(component, value[4]);
            }
            foreach (Component c in root.GetComponentsInChildren<Component>(true))
            {
                string[] companions;
                if (c == null || !Companions.TryGetValue(c.GetType().Name, out companions))
                {
                    continue;
                }
                foreach (Type type in Resolve(companions).Where(t => c.gameObject.GetComponent(t) == null))
                {
                    Component added = c.gameObject.AddComponent(type);
                    ScrollRect scroll = added as ScrollRect;
                    if (scroll != null)
                    {
                        GameObject content = new GameObject("Content");
                        content.transform.SetParent(c.transform, false);
                        scroll.content = (RectTransform)content.transform;
                    }
                }
            }
        }

        private static Component FindComponent(GameObject root, string path, string component)
        {
            Transform t = path.Length == 0 ? root.transform : root.transform.Find(path);
            return t.GetComponent(FindType(component));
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
