// The host's part (stand-in for Unity's player): how scenes and prefabs are built here, since Unity's scene and
// prefab files are not in the project. A scene or prefab is a GameObject carrying the game's component of the same
// name; this table names the exceptions. Serialized fields are filled with blank children by EngineHost.Build.
// A world map prefab (the one a MapLandData row names) is more than one object: BuildMapLand makes its structure.
// What else Unity's prefabs held is made by Furnish: the components that stand beside another, the items of the lists
// that a prefab wired, the values set on its fields and the objects it holds inactive.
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
            { "Battle", new[] { "BattleMain", "UIGameLimitManager", "UIScoreBar" } },
        };

        // Prefabs whose component has another name, and the components one prefab carries together.
        private static readonly Dictionary<string, string[]> Prefabs = new Dictionary<string, string[]>
        {
            { "GameManager", new[] { "GameManager", "GameUIManager", "AudioManager", "AudioSource", "ScreenShotManager" } },
            { "GameEndPanel", new[] { "UIGameEndPanel" } },
            { "LevelCurrent", new[] { "Animator", "Image" } },
            { "AvatarRender", new[] { "AvatarRenderItem" } },
            { "BattleLand_1", new[] { "BattleLevelLandManager" } },
            { "NormalCamera", new[] { "Camera" } },
            { "Battle_HpShow", new[] { "UICharHpController" } },
            { "FX_Score", new[] { "Text" } },
            { "FX_ProperItem_Fly", new[] { "ProperItemEffect", "Image" } },
            { "Pre_Buff_Normal", new[] { "Image" } },
            { "Battle_DamageShow", new[] { "CharacterDamageShow", "Text" } },
            { "SkillPreCamera", new[] { "Camera" } },
            { "SkillFollowCamera", new[] { "Camera" } },
            { "Block_Warrior", new[] { "PuzzleBlockWrapper" } },
            { "Block_Sniper", new[] { "PuzzleBlockWrapper" } },
            { "Block_Wizard", new[] { "PuzzleBlockWrapper" } },
            { "Block_Healer", new[] { "PuzzleBlockWrapper" } },
            { "Block_Supporter", new[] { "PuzzleBlockWrapper" } },
            { "Block_Assassin", new[] { "PuzzleBlockWrapper" } },
            { "Block_Black", new[] { "PuzzleBlockWrapper" } },
            { "Block_MatchFive", new[] { "PuzzleBlockWrapper" } },
            { "Level0Plot", new[] { "PlotManager" } },
            { "Level1Plot", new[] { "PlotManager" } },
            { "DivinationPlot", new[] { "PlotManager" } },
            { "_NormalPlotDialogue", new[] { "UIDialogueUnit" } },
        };

        // The plot prefabs: a PlotManager whose children are its steps, run one after the other; a step carries the plot
        // units that run together, each with the values set on its fields (unit, then field and value pairs).
        private static readonly Dictionary<string, object[][][]> Plots = new Dictionary<string, object[][][]>
        {
            // The first tutorial (170001, on the map before level 1 is passed): Puer's lines, in the common dialogue box.
            { "Level0Plot", new[] { new[] { new object[] { "DialoguePlotUnit", "TutorialPlotIndex", "170001" } } } },
            // The tutorial after level 1 is passed (172001, EquipWeapon, which brings its gems and coins): Moli's lines.
            { "Level1Plot", new[] { new[] { new object[] { "DialoguePlotUnit", "TutorialPlotIndex", "172001" } } } },
            // The divination's first opening (179002, FirstDivination, which brings its 10 crystals): Puer's line.
            { "DivinationPlot", new[] { new[] { new object[] { "DialoguePlotUnit", "TutorialPlotIndex", "179002" } } } },
        };

        // Prefabs of one kind, named by a prefix: prefix, components, the children that the game's code finds on the root
        // by their place (GetChild), name or tag ("#Tag": a child of that name and tag).
        // A board's edge image (Image_Left, ...) holds its flash, shield, boss flash and booster flash; a character's
        // model (Char_<model id>, "_NW" without weapon) its animator, avatar, HP bar anchor, weapon and hit points.
        private static readonly object[][] PrefabKinds =
        {
            new object[] { "Image_", new[] { "Image" }, new[] { "Flash", "Shield", "BossFlash", "PropersFlash" } },
            new object[] { "Battle_EliminateCount_", new[] { "CharacterEliminateShow" }, new string[0] },
            new object[] { "Char_", new[] { "Animator", "AvatarController" }, new[] { "HP_postion", "EffectScale", "#CharWeapon", "#CharHitPos" } },
        };

        // The panels of a scene that stand on objects of their own beside its root: the extra-moves offer, which hides
        // itself when it starts, and the pause button with its menu.
        private static readonly Dictionary<string, string[]> ScenePanels = new Dictionary<string, string[]>
        {
            { "Battle", new[] { "AddMovePanel", "UIPausePanel" } },
        };

        // Values that a scene sets on its components' serialized fields: scene, component, field, value.
        private static readonly object[][] SceneValues =
        {
            new object[] { "Main", "Scene0Manager", "Scene0LoadingTip", new List<int> { 186001, 186002, 186003, 186004, 186005 } },
        };

        // The scene's objects that a serializable class inside a component points at: scene, component, the class's field,
        // its field, the object's path under the scene's root. The board's moving layers are its block and pan roots.
        private static readonly object[][] SceneLinks =
        {
            new object[] { "Battle", "PuzzlePanScene", "moveVars", "MoveBlock", "m_PanManager/BlockRoot" },
            new object[] { "Battle", "PuzzlePanScene", "moveVars", "MovePan", "m_PanManager/PanRoot" },
            new object[] { "Battle", "PuzzlePanScene", "moveVars", "MoveOthers", "m_PanManager/MovePanRoot" },
        };

        // The names that the game's code finds a scene's objects by (GameObject.Find): scene, path under the root, name.
        private static readonly object[][] SceneNames =
        {
            new object[] { "Battle", "m_PanManager", "PANRoot" },
        };

        // The game's components that a scene's file holds on the objects its root's fields point at: scene, the
        // object's path under the root, component. The battle's centre holds the places of the mates and the enemy.
        private static readonly object[][] SceneParts =
        {
            new object[] { "Battle", "m_BattleCenterPos", "BattleCenterManager" },
            new object[] { "Battle", "m_PanManager/ProperManager/m_InfoPanel", "PropersInfoPanel" },
        };

        // The buttons that a scene or prefab wires to a method of the component beside them: component, method (or the
        // component's button field and the method).
        private static readonly Dictionary<string, string> ButtonHandlers = new Dictionary<string, string>
        {
            { "UIBattleItem", "OnClick" },
            { "StoreItemItem", "OnClick" },
            { "StoreCoinItem", "OnClick" },
            { "StoreCashItem", "OnClick" },
            { "CharSelectItem", "OnClick" },
            { "EquipItem", "OnClick" },
            { "PackageItem", "OnClick" },
            { "QuickGainItem", "m_Button.OnClick" },
            { "DailyTaskItem", "OnClick" },
            { "WeekBattleItem", "OnClick" },
            { "FriendItem", "OnClick" },
            { "AddFriendItem", "OnClick" },
            { "PortaritItem", "OnClick" },
            { "UIDialogueUnit", "OnDialogueClick" },
            { "SlotPanel", "m_Button.OnDrawClick" },
            { "AdPanel", "m_Button.OnDrawClick" },
            { "StarQuestItem", "OnClick" },
            { "SevenDayRewardItem", "m_CanRewardButton.OnClick" },
            { "CharRewardItem", "OnClick" },
            { "WorldTreePlantPos", "OnPlantPosClick" },
            { "WorldTreeFruit", "OnFruitClick" },
            { "WordlTreeMingFruit", "OnFruitClick" },
            { "WorldTreeMingFruitPos", "OnUnPlantFruitClick" },
        };

        // Components that the game's code finds beside another one (GetComponent) on the objects of Unity's prefabs:
        // a hero's avatar draws into a RawImage, a grid stands on a scroll view, a toggle is a button with its image.
        private static readonly Dictionary<string, string[]> Companions = new Dictionary<string, string[]>
        {
            { "AvatarRenderImage", new[] { "RawImage" } },
            { "IAPPriceLoader", new[] { "Text" } },
            { "UGUI_Gird", new[] { "ScrollRect" } },
            { "ToggleBaseItem", new[] { "Image", "Button" } },
        };

        // The grids whose scroll view is the game's paged one (UGUI_ScrollRectEx): prefab, the grid's path.
        private static readonly string[][] PagedScrolls =
        {
            new[] { "WeekBattlePanel", "m_DailyGird" },
            new[] { "WeekBattlePanel", "m_WeeklyGird" },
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
            // GameEndPanel: its three stars and their effects, and the rank panel's toggles (as LevelPanel's).
            new object[] { "GameEndPanel", "", "UIGameEndPanel", "m_stars", 3 },
            new object[] { "GameEndPanel", "", "UIGameEndPanel", "m_StarFx", 3 },
            new object[] { "GameEndPanel", "m_RankPanle/m_Toggle", "ToggleManager", "m_ToggleItem", (int)RankType.World },
            // A character's HP bar: the block types its skills show (the leader shows up to six).
            new object[] { "Battle_HpShow", "", "UICharHpController", "m_MateSkill", 6 },
            // The battle's centre: the places of the leader and of the four mates behind.
            new object[] { "Battle", "m_BattleCenterPos", "BattleCenterManager", "m_MatePos", 5 },
            // The battle's target panel: the level's goals (the enemy and up to three blocks to collect), and the team.
            new object[] { "Battle", "m_PanManager/TargetPanel", "BattleTargetPanel", "m_TargetObjList", 4 },
            new object[] { "Battle", "m_PanManager/TargetPanel", "BattleTargetPanel", "m_TargetTop", 4 },
            new object[] { "Battle", "m_PanManager/TargetPanel", "BattleTargetPanel", "m_CharInfo", 4 },
            // StorePanel: the toggles of its tabs (StoreType Cash to Item) and the gift boxes.
            new object[] { "StorePanel", "m_ToggleManager", "ToggleManager", "m_ToggleItem", 4 },
            new object[] { "StorePanel", "", "StorePanel", "m_GiftBox", 3 },
            // CharSystemPanel: the toggles that sort the heroes (SortType All to Mozu) and the hero's block types (six).
            new object[] { "CharSystemPanel", "m_ToggleManager", "ToggleManager", "m_ToggleItem", (int)SortType.Mozu },
            new object[] { "CharSystemPanel", "", "CharSystemPanel", "m_CharBlock", 6 },
            // PackagePanel: the toggles of its tabs (PackageSelectType All to Piece).
            new object[] { "PackagePanel", "m_ToggleManager", "ToggleManager", "m_ToggleItem", (int)PackageSelectType.Piece },
            // LvUpSystemPanel: one image for each block type the hero learns (its HeroLvUpData rows).
            new object[] { "LvUpSystemPanel", "", "LvUpSystemPanel", "m_BlockItem", 6 },
            // CharStorePanel: the toggles of the hero's info and its equipment preview.
            new object[] { "CharStorePanel", "m_ToggleManager", "ToggleManager", "m_ToggleItem", 2 },
            // DivinationPanel: the points the daily card flies through to its place.
            new object[] { "DivinationPanel", "", "DivinationPanel", "m_CardFlyPos", 3 },
            // CallStorePanel: the ten items that the ten-draw's panel reveals one after another.
            new object[] { "CallStorePanel", "m_CallTenPanel", "CallTenPanel", "m_Item", 10 },
            // WorldTreePanel: the places where seeds are planted (WorldTreeUnLockData 1 to 3).
            new object[] { "WorldTreePanel", "", "WorldTreePanel", "m_CanPlantPos", 3 },
            // TaskPanel: the toggles of the daily tasks and the hero-collection rewards (TaskType Daily, CharReward).
            new object[] { "TaskPanel", "m_Toggle", "ToggleManager", "m_ToggleItem", (int)TaskType.CharReward },
            // SevenDayRewardPanel: the seven days' rewards.
            new object[] { "SevenDayRewardPanel", "", "SevenDayRewardPanel", "m_RewardItem", 7 },
            // SystemNoticePanel: the toggles of the system's and the friends' messages (NoticeType SystemNotice, FriendsNotice).
            new object[] { "SystemNoticePanel", "m_ToggleManager", "ToggleManager", "m_ToggleItem", (int)NoticeType.FriendsNotice },
            // WantedPanel: the sort toggles of the team (as LevelPanel's), the rank panel's, the energy's flight points,
            // a toggle for each pool of wanted levels (one here).
            new object[] { "WantedPanel", "m_LevelBattlePanel/m_ToggleManager", "ToggleManager", "m_ToggleItem", (int)SortType.Yellow },
            new object[] { "WantedPanel", "m_RankPanel/m_Toggle", "ToggleManager", "m_ToggleItem", (int)RankType.World },
            new object[] { "WantedPanel", "", "WantedPanel", "m_EnergyFlyPos", 2 },
            new object[] { "WantedPanel", "m_SortManager", "ToggleManager", "m_ToggleItem", 1 },
            new object[] { "WantedEndPanel", "m_RankPanel/m_Toggle", "ToggleManager", "m_ToggleItem", (int)RankType.World },
            // WeekBattlePanel: as WantedPanel's (the team's sort toggles, the rank panel's, the energy's flight points).
            new object[] { "WeekBattlePanel", "m_LevelBattlePanel/m_ToggleManager", "ToggleManager", "m_ToggleItem", (int)SortType.Yellow },
            new object[] { "WeekBattlePanel", "m_RankPanel/m_Toggle", "ToggleManager", "m_ToggleItem", (int)RankType.World },
            new object[] { "WeekBattlePanel", "", "WeekBattlePanel", "m_EnergyFlyPos", 2 },
            new object[] { "WeekBattleEndPanel", "m_RankPanel/m_Toggle", "ToggleManager", "m_ToggleItem", (int)RankType.World },
            // EnergyPanel: the small, middle and big energy potions (their item ids below).
            new object[] { "EnergyPanel", "", "EnergyPanel", "m_Items", 3 },
            // The pause menu's buttons: sound, music, resume, quit, restart.
            new object[] { "UIPausePanel", "", "UIPausePanel", "m_PanelButton", 5 },
            // The battle's items: hammer, rainbow chick, firecracker, lucky star (their item ids below).
            new object[] { "Battle", "m_PanManager/ProperManager", "PuzzleProperManager", "m_Items", 4 },
            // The score bar's three stars and their fills.
            new object[] { "Battle", "", "UIScoreBar", "m_Star", 3 },
            new object[] { "Battle", "", "UIScoreBar", "m_StarFill", 3 },
        };

        // Values that a prefab sets on its serialized fields: prefab, path, component, field, value (a prefab's path for a
        // GameObject field).
        private static readonly object[][] PrefabValues =
        {
            new object[] { "LevelPanel", "m_LevelBattlePanel/m_BattleGird", "UGUI_Gird", "m_ItemPrefabName", "LevelBattlePanelItem" },
            new object[] { "LevelPanel", "m_RankPanel/m_Gird", "UGUI_Gird", "m_ItemPrefabName", "RankItem" },
            new object[] { "GameEndPanel", "m_RankPanle/m_Gird", "UGUI_Gird", "m_ItemPrefabName", "RankItem" },
            new object[] { "StorePanel", "m_CashGird", "UGUI_Gird", "m_ItemPrefabName", "StoreCashItem" },
            new object[] { "CharSystemPanel", "m_CharGird", "UGUI_Gird", "m_ItemPrefabName", "CharSelectItem" },
            new object[] { "CharSystemPanel", "m_PackageGird", "UGUI_Gird", "m_ItemPrefabName", "EquipItem" },
            new object[] { "PackagePanel", "m_Gird", "UGUI_Gird", "m_ItemPrefabName", "PackageItem" },
            new object[] { "DivinationPanel", "m_ExChangePanel/m_Gird", "UGUI_Gird", "m_ItemPrefabName", "PackageItem" },
            new object[] { "DivinationPanel", "m_ExChangePanel/m_ExtraGird", "UGUI_Gird", "m_ItemPrefabName", "PackageItem" },
            new object[] { "WorldTreePanel", "m_SeedGird", "UGUI_Gird", "m_ItemPrefabName", "PackageItem" },
            new object[] { "CallPreViewPanel", "", "CallPreViewPanel", "m_PreViewItemName", "CallPreViewItem" },
            new object[] { "TaskPanel", "m_DailyGird", "UGUI_Gird", "m_ItemPrefabName", "DailyTaskItem" },
            new object[] { "TaskPanel", "m_CharRewardGird", "UGUI_Gird", "m_ItemPrefabName", "CharRewardItem" },
            new object[] { "StarQuestPanel", "m_Gird", "UGUI_Gird", "m_ItemPrefabName", "StarQuestItem" },
            new object[] { "FriendPanel", "m_Gird", "UGUI_Gird", "m_ItemPrefabName", "FriendItem" },
            new object[] { "AddFriendPanel", "m_Gird", "UGUI_Gird", "m_ItemPrefabName", "AddFriendItem" },
            new object[] { "FriendRequestPanel", "m_Gird", "UGUI_Gird", "m_ItemPrefabName", "FriendRequestItem" },
            new object[] { "SystemNoticePanel", "m_Gird", "UGUI_Gird", "m_ItemPrefabName", "NoticeItem" },
            new object[] { "HighLevelPanel", "m_DropGird", "UGUI_Gird", "m_ItemPrefabName", "PackageItem" },
            new object[] { "WantedPanel", "m_Gird", "UGUI_Gird", "m_ItemPrefabName", "WantedItem" },
            new object[] { "WantedPanel", "m_LevelBattlePanel/m_BattleGird", "UGUI_Gird", "m_ItemPrefabName", "LevelBattlePanelItem" },
            new object[] { "WantedPanel", "m_RankPanel/m_Gird", "UGUI_Gird", "m_ItemPrefabName", "RankItem" },
            new object[] { "WantedEndPanel", "m_Gird", "UGUI_Gird", "m_ItemPrefabName", "WantedItem" },
            new object[] { "WantedEndPanel", "m_RankPanel/m_Gird", "UGUI_Gird", "m_ItemPrefabName", "RankItem" },
            new object[] { "WeekBattlePanel", "m_DailyGird", "UGUI_Gird", "m_ItemPrefabName", "WeekBattleItem" },
            new object[] { "WeekBattlePanel", "m_WeeklyGird", "UGUI_Gird", "m_ItemPrefabName", "WeekBattleItem" },
            new object[] { "WeekBattlePanel", "m_LevelBattlePanel/m_BattleGird", "UGUI_Gird", "m_ItemPrefabName", "LevelBattlePanelItem" },
            new object[] { "WeekBattlePanel", "m_RankPanel/m_Gird", "UGUI_Gird", "m_ItemPrefabName", "RankItem" },
            new object[] { "WeekBattleEndPanel", "m_RankPanel/m_Gird", "UGUI_Gird", "m_ItemPrefabName", "RankItem" },
            new object[] { "SettingPanel", "m_PortraitPanel/m_Gird", "UGUI_Gird", "m_ItemPrefabName", "PortaritItem" },
            new object[] { "QuickGainPanel", "m_Gird", "UGUI_Gird", "m_ItemPrefabName", "QuickGainItem" },
            // The background music's source loops.
            new object[] { "GameManager", "", "AudioSource", "loop", true },
            // The heroes' collection: the prefab of a hero shown on its turning stand.
            new object[] { "CharStorePanel", "", "CharStorePanel", "m_CharPrefab", "UI/CharSystemShowItem" },
            new object[] { "StorePanel", "m_ItemGird", "UGUI_Gird", "m_ItemPrefabName", "StoreItemItem" },
            new object[] { "StorePanel", "m_CoinGird", "UGUI_Gird", "m_ItemPrefabName", "StoreCoinItem" },
            new object[] { "EnergyPanel", "EnergyItem1", "EnergyItem", "m_ItemId", 90004 },
            new object[] { "EnergyPanel", "EnergyItem2", "EnergyItem", "m_ItemId", 90005 },
            new object[] { "EnergyPanel", "EnergyItem3", "EnergyItem", "m_ItemId", 90006 },
            // The battle's items, each an item id, and the five-moves item.
            new object[] { "Battle", "m_PanManager/ProperManager/UIBattleItem1", "UIBattleItem", "m_ItemId", 90015 },
            new object[] { "Battle", "m_PanManager/ProperManager/UIBattleItem2", "UIBattleItem", "m_ItemId", 90014 },
            new object[] { "Battle", "m_PanManager/ProperManager/UIBattleItem3", "UIBattleItem", "m_ItemId", 90017 },
            new object[] { "Battle", "m_PanManager/ProperManager/UIBattleItem4", "UIBattleItem", "m_ItemId", 90018 },
            new object[] { "Battle", "m_PanManager/ProperManager/m_AddMoveItem", "UIBattleItem", "m_ItemId", 90016 },
            // A character's HP bar starts full.
            new object[] { "Battle_HpShow", "m_HpUI", "Slider", "value", 1f },
        };

        // The objects that a prefab holds inactive until the game's code shows them: prefab, path. DivinationPanel's offer
        // to redraw the day's card.
        private static readonly string[][] PrefabHidden =
        {
            new[] { "DivinationPanel", "m_CallCardAgainObj" },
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
            // The project's script execution order: the battle wakes after the parts of its scene (the target panel
            // listens for the goals that BattleMain.Awake sets when the battle is not the first one).
            EngineHost.ExecutionOrder["BattleMain"] = 100;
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
            string[] panels;
            if (ScenePanels.TryGetValue(name, out panels))
            {
                foreach (Type panel in Resolve(panels))
                {
                    EngineHost.Build(panel.Name, root => Furnish(panel.Name, root), panel);
                }
            }
            GameObject scene = EngineHost.Build(name, root =>
            {
                Link(name, root);
                foreach (object[] part in SceneParts.Where(p => (string)p[0] == name))
                {
                    EngineHost.AddFilled(root.transform.Find((string)part[1]).gameObject, FindType((string)part[2]));
                }
                Furnish(name, root);
                foreach (object[] rename in SceneNames.Where(n => (string)n[0] == name))
                {
                    root.transform.Find((string)rename[1]).name = (string)rename[2];
                }
            }, Resolve(components));
            CloseChildPanels(scene);
            foreach (object[] value in SceneValues.Where(v => (string)v[0] == name))
            {
                Component component = scene.GetComponent(FindType((string)value[1]));
                component.GetType().GetField((string)value[2]).SetValue(component, value[3]);
            }
        }

        private static void Link(string name, GameObject scene)
        {
            foreach (object[] link in SceneLinks.Where(l => (string)l[0] == name))
            {
                Component component = scene.GetComponentsInChildren<Component>(true).First(c => c.GetType().Name == (string)link[1]);
                object holder = component.GetType().GetField((string)link[2]).GetValue(component);
                holder.GetType().GetField((string)link[3]).SetValue(holder, scene.transform.Find((string)link[4]));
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
                object[] kind = PrefabKinds.FirstOrDefault(k => name.StartsWith((string)k[0], StringComparison.Ordinal));
                components = kind != null ? (string[])kind[1] : new[] { name };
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
            object[][][] steps;
            if (Plots.TryGetValue(name, out steps))
            {
                for (int i = 0; i < steps.Length; i++)
                {
                    GameObject step = new GameObject("Step" + (i + 1));
                    step.transform.SetParent(root.transform, false);
                    foreach (object[] unit in steps[i])
                    {
                        Component component = EngineHost.AddFilled(step, FindType((string)unit[0]));
                        for (int f = 1; f < unit.Length; f += 2)
                        {
                            component.GetType().GetField((string)unit[f]).SetValue(component, unit[f + 1]);
                        }
                    }
                }
            }
            foreach (object[] kind in PrefabKinds.Where(k => name.StartsWith((string)k[0], StringComparison.Ordinal)))
            {
                foreach (string child in (string[])kind[2])
                {
                    GameObject go = new GameObject(child.TrimStart('#'));
                    go.transform.SetParent(root.transform, false);
                    if (child[0] == '#')
                    {
                        go.tag = go.name;
                    }
                }
            }
            foreach (object[] list in PrefabLists.Where(l => (string)l[0] == name))
            {
                Component component = FindComponent(root, (string)list[1], (string)list[2]);
                FieldInfo field = component.GetType().GetField((string)list[3]);
                int count = (int)list[4];
                Type itemType = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType.GetGenericArguments()[0];
                IList items = field.FieldType.IsArray ? Array.CreateInstance(itemType, count) : (IList)field.GetValue(component);
                for (int i = 0; i < count; i++)
                {
                    bool plain = itemType == typeof(Transform) || itemType == typeof(GameObject) || !typeof(Component).IsAssignableFrom(itemType);
                    GameObject item = new GameObject((plain ? field.Name : itemType.Name) + (i + 1));
                    item.transform.SetParent(component.transform, false);
                    object value = itemType == typeof(GameObject) ? item : itemType == typeof(Transform) ? (object)item.transform
                        : plain ? Serialized(itemType, item) : EngineHost.AddFilled(item, itemType);
                    if (field.FieldType.IsArray)
                    {
                        items[i] = value;
                    }
                    else
                    {
                        items.Add(value);
                    }
                }
                field.SetValue(component, items);
            }
            foreach (object[] value in PrefabValues.Where(v => (string)v[0] == name))
            {
                Component component = FindComponent(root, (string)value[1], (string)value[2]);
                FieldInfo field = component.GetType().GetField((string)value[3]);
                if (field != null && field.FieldType == typeof(GameObject))
                {
                    field.SetValue(component, Resources.Load<GameObject>((string)value[4]));
                }
                else if (field != null)
                {
                    field.SetValue(component, value[4]);
                }
                else
                {
                    component.GetType().GetProperty((string)value[3]).SetValue(component, value[4]);
                }
            }
            foreach (string[] hidden in PrefabHidden.Where(h => h[0] == name))
            {
                root.transform.Find(hidden[1]).gameObject.SetActive(false);
            }
            foreach (Component c in root.GetComponentsInChildren<Component>(true))
            {
                string handler;
                if (c != null && ButtonHandlers.TryGetValue(c.GetType().Name, out handler))
                {
                    string[] parts = handler.Split('.');
                    Button button = parts.Length > 1 ? (Button)c.GetType().GetField(parts[0]).GetValue(c)
                        : c.gameObject.GetComponent<Button>() ?? c.gameObject.AddComponent<Button>();
                    MethodInfo method = c.GetType().GetMethod(parts[parts.Length - 1], Type.EmptyTypes);
                    button.onClick.AddListener((UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), c, method));
                }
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
                    bool paged = type == typeof(ScrollRect) && PagedScrolls.Any(p => p[0] == name && root.transform.Find(p[1]) == c.transform);
                    Component added = c.gameObject.AddComponent(paged ? FindType("UGUI_ScrollRectEx") : type);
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

        // An item of a [Serializable] class: its components stand on the item's object, each on a child of its own.
        private static object Serialized(Type type, GameObject item)
        {
            object value = Activator.CreateInstance(type);
            foreach (FieldInfo field in type.GetFields().Where(f => typeof(Component).IsAssignableFrom(f.FieldType)))
            {
                GameObject child = new GameObject(field.Name);
                child.transform.SetParent(item.transform, false);
                field.SetValue(value, EngineHost.AddFilled(child, field.FieldType));
            }
            return value;
        }

        private static Component FindComponent(GameObject root, string path, string component)
        {
            Transform t = path.Length == 0 ? root.transform : root.transform.Find(path);
            return t.GetComponent(FindType(component));
        }

        // A panel placed in a scene or prefab starts closed, until the game shows it; but the battle's target panel,
        // part of the battle's screen, shows the level's goals from the start, and the rank panel of the level and end
        // panels their ranks.
        private static void CloseChildPanels(GameObject root)
        {
            foreach (Component c in root.GetComponentsInChildren<Component>(true))
            {
                if (c.gameObject != root && c.GetType().BaseType != null && c.GetType().BaseType.Name == "UIPanelBase"
                    && c.GetType().Name != "BattleTargetPanel" && c.GetType().Name != "RankPanel")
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
