/*
 * Shows a loading screen while it pre-caches the prefabs, sprites and UI panels the next level
 * will need, then switches to that level and removes itself. Start closes the panels that belong
 * to the level being left, builds the cache lists, and begins a chain. First the prefabs in
 * m_CacheList are requested one after another through LoadAssetCallBack. Then the sprites and
 * queued UI panels are cached across frames, then (for battles only) the m_Pancache entries are
 * requested, and finally EndLoadingCache loads the scene. Update turns the shared m_LoadingIndex
 * counter into progress-bar movement, and a tip coroutine rotates text and image hints every five
 * seconds until the scene has loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Garvibex.UI;
using System;
using PelviRio;
using Garvibex.PlotScene;
using UnityEngine.UI;

namespace Garvibex
{
    /// <summary>
    /// Driven only by Unity callbacks (Start, Update, OnDestroy), the asset manager's completion
    /// callbacks and two EventSystem handlers; no member here is public except the inspector
    /// fields.
    /// </summary>
    public class LoadingMain : MonoBehaviour
    {
        public Text m_LoadingText;
        public Slider m_LoadingProgress;
        public Transform m_LoadingMoli;
        public Image m_BG;
        public Image m_TipImage;
        public Text m_TipText;
        /// <summary>
        /// Upper bound on how many text tips InitLoadingTips asks for; the chosen tips are then
        /// shown in turn, wrapping around.
        /// </summary>
        public int m_MaxTipCount = 3;

        /// <summary>
        /// Prefabs cached one at a time in list order. AddCache keeps names unique, so the first
        /// count recorded for a name is kept and later additions of the same name are ignored.
        /// </summary>
        List<CacheData> m_CacheList = new List<CacheData>();
        /// <summary>
        /// Name-to-count totals for board assets; unlike m_CacheList, repeated additions of a name
        /// add their counts together. Only LoadingPanList reads it, and it issues requests only
        /// when a battle is loading.
        /// </summary>
        Dictionary<string, int> m_Pancache = new Dictionary<string, int>();
        /// <summary>
        /// Sprite names passed to SpriteUtility.CacheSprite in one call at the start of
        /// LoadingUIAndSprite; StartLoadingLevel replaces it with the level's configured list
        /// before anything else is appended.
        /// </summary>
        List<string> m_SpriteCacheList = new List<string>();
        /// <summary>
        /// UI panel types cached one per frame after the prefabs; AddUIToCacheList keeps each type
        /// once.
        /// </summary>
        List<UIPanelType> m_UICacheList = new List<UIPanelType>();
        /// <summary>
        /// Configured prefab names for the loading level, copied into m_CacheList with a count of 1
        /// each.
        /// </summary>
        List<string> m_CacheData = null;
        /// <summary>
        /// Shared progress counter: it counts finished prefabs, then keeps counting through the UI
        /// panels, so it normally runs from 0 to m_CacheList.Count + m_UICacheList.Count.
        /// </summary>
        int m_LoadingIndex = 0;
        /// <summary>
        /// Progress-bar increment per finished item, set once all lists are complete.
        /// </summary>
        float m_LoadingPercentStep = 0;
        /// <summary>
        /// Set by EndLoadingCache just before the scene load starts; from then on Update holds the
        /// bar at full.
        /// </summary>
        bool m_StartLoadingScene = false;
        /// <summary>
        /// Number of m_Pancache requests whose callbacks have returned.
        /// </summary>
        int m_LoadingPanIndex = 0;

        List<string> m_TipTextList = new List<string>();
        List<TipImageData> m_TipImageDataList = new List<TipImageData>();
        /// <summary>
        /// Advances once per tip shown and is used modulo each tip list, so the text and image
        /// lists wrap independently.
        /// </summary>
        int m_TipCurrentIndex = 0;

        /// <summary>
        /// Runs once when the loading scene appears. The order matters: panels of the level being
        /// left are closed first, handlers are hooked before loading starts so a memory warning can
        /// shorten it, and tips start after the cache lists exist.
        /// </summary>
        void Start()
        {
            // No target level means nothing to load: jump to the world level and stop before this
            // object is kept alive or any handler is registered.
            if (LevelManager.Instance.LoadingLevel == Level.None)
            {
                GameDebug.LogError("the loading level is null,return to Worldlevel");
                LevelManager.Instance.LoadLevel(Level.World, null);
                return;
            }

            // Keeps this object alive through the scene switch made in EndLoadingCache; it is
            // later destroyed explicitly by LoadingSceneEnd or by the DestroyLoadingScene event.
            DontDestroyOnLoad(this);

            // Entering a battle closes the world-side panels that lead into one.
            if (LevelManager.Instance.LoadingLevel == Level.Battle)
            {
                GameUIManager.Instance.ClosePanel<LevelPanel>(UIPanelType.LevelPanel);
                GameUIManager.Instance.ClosePanel<WantedPanel>(UIPanelType.WantedPanel);
                GameUIManager.Instance.ClosePanel<WeekBattlePanel>(UIPanelType.WeekBattlePanel);
            }
            else if (LevelManager.Instance.LoadingLevel == Level.World)
            {
                // Returning to the world: the type of the level just played decides which end
                // panel is closed and, for the wanted and weekly modes, which mode panel is opened
                // through the callback handed to OpenMainUIInNextWorld.
                LevelData data = GameManager.Instance.CurrentLevelData;
                if (data != null)
                {
                    if (data.LevelType == LevelType.Wanted)
                    {
                        GameUIManager.Instance.ClosePanel<WantedEndPanel>(UIPanelType.WantedEndPanel);
                        GameUIManager.Instance.OpenMainUIInNextWorld(() =>
                        {
                            GameUIManager.Instance.OpenWantedPanel();
                        });
                    }
                    else if (data.LevelType == LevelType.WeekBattle)
                    {
                        GameUIManager.Instance.ClosePanel<WeekBattleEndPanel>(UIPanelType.WeekBattleEndPanel);
                        GameUIManager.Instance.OpenMainUIInNextWorld(() =>
                        {
                            GameUIManager.Instance.OpenWeekBattlePanel();
                        });
                    }
                    else
                    {
                        GameUIManager.Instance.ClosePanel<UIGameEndPanel>(UIPanelType.GameEndPanel);
                    }
                }
            }
            else if (LevelManager.Instance.LoadingLevel == Level.MainMenu)
            {
                // Going to the main menu closes every open panel.
                GameUIManager.Instance.CloseAllUI();
            }
            RegisterEvent();
            StartLoadingLevel(LevelManager.Instance.LoadingLevel);

            InitLoadingTips();

            Singleton<PlatFormManager>.Instance.DoSomethingFirstLoading();
        }

        /// <summary>
        /// Unhooks both handlers so the EventSystem stops calling this destroyed object.
        /// </summary>
        void OnDestroy()
        {
            UnRegisterEvent();
        }

        void RegisterEvent()
        {
            EventSystem.Instance.MemoryWarningHandler += MemoryWarning;
            EventSystem.Instance.DestroyLoadingSceneHandler += DestroyLoadingScene;
        }

        void UnRegisterEvent()
        {
            // The EventSystem singleton may already be gone when this object is destroyed; then
            // there is nothing to unhook.
            if (EventSystem.Instance != null)
            {
                EventSystem.Instance.MemoryWarningHandler -= MemoryWarning;
                EventSystem.Instance.DestroyLoadingSceneHandler -= DestroyLoadingScene;
            }
        }

        void Update()
        {
            if (!m_StartLoadingScene)
            {
                // Progress is completed items times the per-item step. Example: 10 prefabs and 2
                // panels give a total of 14 and a step of 1/14, so after 7 items the bar reads 0.5
                // and after all 12 about 0.86; the two extra slots keep the bar short of full
                // until the scene load begins.
                float step = m_LoadingIndex * m_LoadingPercentStep;
                m_LoadingProgress.value = step;
                // Above 30% the character marker appears, starting from zero scale.
                if (step > 0.3f)
                {
                    if (!m_LoadingMoli.gameObject.activeSelf)
                    {
                        m_LoadingMoli.gameObject.SetActive(true);
                        m_LoadingMoli.localScale = Vector3.zero;
                    }
                    if (step < 0.4f)
                    {
                        // Between 0.3 and 0.4 the marker grows linearly from 0 toward 1: a step of
                        // 0.35 gives scale 0.5.
                        float value = (step - 0.3f) * 10;
                        m_LoadingMoli.localScale = new Vector3(value, value);
                    }
                    else
                    {
                        // Past 0.4, a scale still below 1 means the marker has not been attached
                        // yet. It is reparented to the slider handle with its world position kept,
                        // snapped to full size, and its local x held at no less than -220.
                        // Afterwards the scale is 1, so this block runs once.
                        if (m_LoadingMoli.localScale.x < 1)
                        {
                            m_LoadingMoli.SetParent(m_LoadingProgress.handleRect, true);
                            m_LoadingMoli.localScale = Vector3.one;
                            if (m_LoadingMoli.localPosition.x < -220)
                            {
                                Vector3 posTemp = m_LoadingMoli.localPosition;
                                posTemp.x = -220;
                                m_LoadingMoli.localPosition = posTemp;
                            }
                        }
                    }
                }
            }
            else
            {
                // Once the scene load has started, the bar is forced to full.
                m_LoadingProgress.value = 1;
            }
        }

        void MemoryWarning(object obj, EventArgs arg)
        {
            // Jumps the counter to the end of all prefabs and panels. The next LoadAsset sees the
            // prefab list as finished, and the UI loop breaks after its next panel, so loading
            // skips ahead while the bar shows nearly full.
            m_LoadingIndex = m_CacheList.Count + m_UICacheList.Count;
        }

        /// <summary>
        /// Clears previously cached assets, then builds every cache list for the target level and
        /// starts the chain in LoadAsset. When the asset manager is set not to cache, all list
        /// building is skipped and the scene load starts after EndLoadingCache's frame waits.
        /// </summary>
        void StartLoadingLevel(Level level)
        {
            Singleton<AssetManager>.Instance.ClearAsset();
            if (Singleton<AssetManager>.Instance.CacheType != AssetCacheType.NotCache)
            {
                m_Pancache.Clear();
                m_CacheList.Clear();
                m_CacheData = LevelCacheDataManager.Instance.GetCacheList(level);
                m_SpriteCacheList = LevelCacheDataManager.Instance.GetSpriteCacheList(level);

                // Every configured name starts with count 1; because AddCache only adds names not
                // yet present, later additions of these names change nothing.
                for (int p = 0; p < m_CacheData.Count; p++)
                {
                    CacheData cacheData = new CacheData();
                    cacheData.Cache = m_CacheData[p];
                    cacheData.Count = 1;
                    m_CacheList.Add(cacheData);
                }
                // Battles add board, character and effect assets; the world adds squad models and
                // menu panels. Other levels use only the configured lists plus tutorial assets.
                if (level == Level.Battle)
                {
                    AddCacheByLevel();
                }
                else if (level == Level.World)
                {
                    GameUIManager.Instance.RefreshAllNewMask();
                    AddOnBattleMatesModel();
                    if (Singleton<AssetManager>.Instance.CacheType != AssetCacheType.NotCache)
                    {
                        AddUICache();
                    }
                }
                // Tutorial assets are appended before the totals below are taken, so they count
                // toward progress.
                AddTutorialCache();
                m_LoadingIndex = 0;
                m_LoadingPanIndex = 0;
                // The +2 keeps the bar below full until m_StartLoadingScene is set; with both
                // lists empty the total is 2, so the division never has a zero divisor.
                int total = m_CacheList.Count + m_UICacheList.Count + 2;
                m_LoadingPercentStep = 1f / total;
                LoadAsset();
            }
            else
            {
                StartCoroutine(EndLoadingCache());
            }
        }

        /// <summary>
        /// One link of the sequential chain: each prefab is requested only after the previous
        /// request's callback has advanced m_LoadingIndex, and each request asks for a single
        /// instance whatever count AddCache stored. When the index reaches the end of the list, the
        /// sprite and UI phase starts as a coroutine.
        /// </summary>
        void LoadAsset()
        {
            if (m_LoadingIndex >= m_CacheList.Count)
            {
                StartCoroutine(LoadingUIAndSprite());
                return;
            }
            CacheData cache = m_CacheList[m_LoadingIndex];
            Singleton<AssetManager>.Instance.CacheGameObject(cache.Cache, 1, LoadAssetCallBack);
        }

        /// <summary>
        /// Caches all collected sprites in one call, then one UI panel per frame, each panel
        /// advancing the shared progress counter. In Unity a yielded number only waits until the
        /// next frame, whatever its value.
        /// </summary>
        IEnumerator LoadingUIAndSprite()
        {
            SpriteUtility.CacheSprite(m_SpriteCacheList);
            yield return 2;
            for (int p = 0; p < m_UICacheList.Count; p++)
            {
                GameUIManager.Instance.CacheUI(m_UICacheList[p]);
                m_LoadingIndex++;

                // Also true right after the last panel, which skips that panel's trailing wait;
                // after a MemoryWarning it ends the loop early.
                if (m_LoadingIndex >= m_CacheList.Count + m_UICacheList.Count) break;

                yield return 2;
            }
            yield return 1;
            LoadingPanList();
        }

        /// <summary>
        /// Only battles request the m_Pancache entries, one instance per name whatever its summed
        /// count, with LoadPanListCallBack counting the replies. Any other level goes straight to
        /// EndLoadingCache.
        /// </summary>
        void LoadingPanList()
        {
            if (LevelManager.Instance.LoadingLevel == Level.Battle)
            {
                LevelData data = GameManager.Instance.CurrentLevelData;
                if (data.LevelType == LevelType.WeekBattle)
                {
                    foreach (var item in m_Pancache)
                    {
                        Singleton<AssetManager>.Instance.CacheGameObject(item.Key, 1, LoadPanListCallBack);
                    }
                }
                else
                {
                    foreach (var item in m_Pancache)
                    {
                        Singleton<AssetManager>.Instance.CacheGameObject(item.Key, 1, LoadPanListCallBack);
                    }
                }
            }
            else
            {
                StartCoroutine(EndLoadingCache());
            }
        }

        void LoadPanListCallBack()
        {
            // Counts returned requests; the scene load starts once as many replies as there are
            // keys in m_Pancache have arrived.
            m_LoadingPanIndex++;
            if (m_LoadingPanIndex >= m_Pancache.Count)
            {
                StartCoroutine(EndLoadingCache());
            }
        }

        void LoadAssetCallBack()
        {
            // Moves on to the next prefab only after the previous request has completed, keeping
            // the chain strictly sequential.
            m_LoadingIndex++;
            LoadAsset();
        }

        /// <summary>
        /// Two single-frame waits surround the user-data backup. The flag is set before the load so
        /// Update shows a full bar. A loading level of None or Loading is sent to the world
        /// instead, so the loading scene never loads itself.
        /// </summary>
        IEnumerator EndLoadingCache()
        {
            yield return 1;
            Singleton<UserDataManager>.Instance.SaveBackUp();
            yield return 1;
            m_StartLoadingScene = true;
            if (LevelManager.Instance.LoadingLevel == Level.None || LevelManager.Instance.LoadingLevel == Level.Loading)
            {
                LevelManager.Instance.LoadLevel(Level.World, LoadingSceneEnd);
            }
            else
            {
                LevelManager.Instance.LoadLevel(LevelManager.Instance.LoadingLevel, LoadingSceneEnd);
            }
        }

        /// <summary>
        /// Called once the target scene has loaded. Stopping all coroutines ends the tip rotation.
        /// In battles this object is removed 0.2 seconds later, but only when FirstInPan is false;
        /// otherwise nothing here destroys it, leaving that to the DestroyLoadingScene handler.
        /// Other levels remove it after two frames.
        /// </summary>
        void LoadingSceneEnd()
        {
            StopAllCoroutines();

            if (LevelManager.Instance.CurrentLevel == Level.Battle)
            {
                if(!Singleton<GameManager>.Instance.FirstInPan)
                Singleton<UnityTimer>.Instance.StartTimer(0.2f, () =>
                    {
                        Destroy(gameObject);
                    });
            }
            else
            {
                Singleton<UnityTimer>.Instance.WaitForFrame(2, () =>
                    {
                        Destroy(gameObject);
                    });
            }
        }

        void DestroyLoadingScene(object obj, EventArgs arg)
        {
            // Removes the loading screen at once, whatever phase loading is in.
            Destroy(gameObject);
        }

        void AddCacheByLevel()
        {
            // Collects what a battle on the current level needs: the land, squad, enemies and
            // mode-specific end panels, then board cells, block pools, buffs, special and collect
            // blocks, and score effects. Plain names go to m_CacheList through AddCache, while
            // counted board assets go to m_Pancache.
            LevelData levelData = GameManager.Instance.CurrentLevelData;
            if (levelData != null)
            {
                AddCache(levelData.LevelLand);
                AddCacheByMates();
                AddCacheByEnemies(levelData);

                // Time-limited levels cache the time-start effect; every other limit type caches
                // the move effect.
                if (levelData.LimitType == LimitType.time)
                    AddCache("FX_Timebegin");
                else
                    AddCache("FX_Tool_AddMoveHit");
                //初始的关卡需要添加奖励
                if ((GameUtility.GetLevelByLevelId(levelData.Id) == 1 && !Singleton<UserDataManager>.Instance.UserInfoData.HadGetPassLevel1Reward)
                     || levelData.LevelType == LevelType.High)
                {
                    // Reward panels are queued for level 1 before its first-pass reward is
                    // claimed, and for every High level.
                    AddUIToCacheList(UIPanelType.RandomRewardPanel);
                    AddUIToCacheList(UIPanelType.GetRewardPanel);
                }

                //是否是探宝玩法
                if (levelData.LevelType == LevelType.Wanted)
                {
                    AddUIToCacheList(UIPanelType.WantedEndPanel);
                }
                else if (levelData.LevelType == LevelType.WeekBattle)
                {
                    AddUIToCacheList(UIPanelType.WeekBattleEndPanel);
                }
                else
                {
                    AddUIToCacheList(UIPanelType.GameEndPanel);
                }

                //area
                if (levelData.MaxMoleCount > 0)
                {
                    // The mole appear effect is cached only for levels that allow at least one
                    // mole.
                    AddCache("FX_MoleNormal_Grassappear");
                }
            }

            // The nineteen Image_ pieces are added for every battle, whether or not level data was
            // found.
            AddEnvelopsCache();

            //根据关卡初始化配置保存缓存
            LevelPanData levelPanData = LevelPanDataManager.Instance.GetData(levelData.LevelPanID);
            if (levelPanData != null)
            {
                List<List<int>> blockData = levelPanData.PanConfig;
                int panWidth = CoreDefine.PANWIDTH;
                int panHeight = CoreDefine.PANHEIGHT;
                bool isWeeekBattle = levelData.LevelType == LevelType.WeekBattle;
                if (isWeeekBattle)
                {
                    // Weekly battles scan up to twice the normal height, limited by how many rows
                    // the config actually has.
                    panHeight = Mathf.Min(2 * panHeight, blockData.Count);
                }
                // totalCount starts from the normal board size even in weekly battles and drops by
                // one for each excluded cell, while regularNumber uses the possibly doubled
                // height.
                int totalCount = CoreDefine.PANWIDTH * CoreDefine.PANHEIGHT;
                int regularNumber = panWidth * panHeight;
                for (int p = 0; p < panHeight; p++)
                {
                    for (int q = 0; q < panWidth; q++)
                    {
                        // Cells with these two ids are not cached and reduce totalCount; every
                        // other cell adds its pan-block assets.
                        if (blockData[p][q] == 160004 || blockData[p][q] == 160010)
                        {
                            totalCount--;
                        }
                        else
                        {
                            AddCacheByPanBlockData(blockData[p][q]);
                        }
                    }
                }

                // Weekly battles skip transporters; elsewhere every configured value that
                // IsTransporter accepts adds an entrance or exit prefab.
                if (levelData.LevelType != LevelType.WeekBattle)       //传送门
                {
                    List<List<int>> blockTransData = levelPanData.TransporterConfig;
                    if (blockTransData != null && blockTransData.Count > 0)
                    {
                        for (int p = 0; p < blockTransData.Count; p++)
                        {
                            for (int q = 0; q < blockTransData[p].Count; q++)
                            {
                                if (CoreDefine.IsTransporter((TransporterType)blockTransData[p][q]))
                                {
                                    AddCacheByTransporterData(blockTransData[p][q]);
                                }
                            }
                        }
                    }
                }

                // Half the scanned board plus four for each background variant. Example: if the
                // board were 9 by 9, this gives (int)(81 × 0.5) + 4 = 44.
                int staticDepthCount = (int)(regularNumber * 0.5f) + 4;
                AddPanCacheToDic("Pre_PanBlock_BG_0", staticDepthCount);
                AddPanCacheToDic("Pre_PanBlock_BG_1", staticDepthCount);

                //数量权重
                int weightCount = (int)(totalCount * 0.45f);
                List<BlockType> listBlockTypes = CoreDefine.GetNormalBlock();
                for (int p = 0; p < listBlockTypes.Count; p++)
                {
                    AddCacheByBlockData((int)listBlockTypes[p], weightCount);
                }
                int fruitStart = 140007;
                int fruitEnd = 140030;
                // Each id in this inclusive range of 24 gets a quarter of the weight, 34 / 4 = 8
                // in the example; ids without block data are skipped.
                for (int i = fruitStart; i <= fruitEnd; i++)
                {
                    AddCacheByBlockData(i, weightCount / 4);
                }
                AddCacheByBlockData(140049, 5);
                // With the example totalCount of 76, each of these effects pools 71.
                AddPanCacheToDic("FX_five_exp", totalCount - 5);
                AddPanCacheToDic("FX_5xiaoTrail", totalCount - 5);

                // For initial placements, ids above 140049 are cached three at a time, except
                // 140092, which caches one of each id listed in AddRandomCrystalCache.
                List<List<int>> initBlockData = levelPanData.BlockConfig;
                for (int p = 0; p < panHeight; p++)
                {
                    for (int q = 0; q < CoreDefine.PANWIDTH; q++)
                    {
                        if (initBlockData[p][q] > 140049)
                        {
                            if (initBlockData[p][q] == 140092)//随机水晶虹吸
                            {
                                AddRandomCrystalCache(1);
                            }
                            else
                            {
                                AddCacheByBlockData(initBlockData[p][q], 3);
                            }
                        }
                    }
                }

                //缓存buff消除的资源
                List<List<int>> initBlockBuffData = levelPanData.BuffConfig;
                // Every buff config cell in the scanned rows adds its assets; ids without buff
                // data add nothing.
                for (int p = 0; p < panHeight; p++)
                {
                    for (int q = 0; q < CoreDefine.PANWIDTH; q++)
                    {
                        AddCacheByBlockBuffData(initBlockBuffData[p][q]);
                    }
                }

                // Each special-block entry adds its value to the wrapper pool; entries of zero or
                // less add nothing there and do not add the sprite.
                Dictionary<int, int> spBlocks = levelPanData.SpecialBlocks;
                foreach (var item in spBlocks)
                {
                    AddPanCacheToDic("SpecialBlockWrapper", item.Value);
                    if (item.Value > 0)
                    {
                        AddSpriteCache("Block_Bear");                   //特殊
                    }
                }
                if (!isWeeekBattle)
                {
                    // Extra-block ids across the normal board: only ids with extra data add a
                    // prefab, one per cell.
                    List<List<int>> extraBuffData = levelPanData.ExtraBlocks;//特殊信标
                    for (int p = 0; p < CoreDefine.PANHEIGHT; p++)
                    {
                        for (int q = 0; q < CoreDefine.PANWIDTH; q++)
                        {
                            BlockExtraData blockExtraData = BlockExtraDataManager.Instance.GetData(extraBuffData[p][q]);
                            if (blockExtraData != null)
                            {
                                AddPanCacheToDic(blockExtraData.Prefab);
                            }
                        }
                    }
                    // Only entries holding exactly two numbers are used, with the second one as
                    // the count.
                    Dictionary<int, List<int>> collectBlockData = levelPanData.CollectBlocks;
                    foreach (var item in collectBlockData)
                    {
                        if (item.Value.Count == 2)
                        {
                            AddCacheByBlockData(item.Key, item.Value[1]);
                        }
                    }
                    // One collect-spot effect per configured spot, and none when there are no
                    // spots.
                    int spotcount = levelPanData.CollectSpots.Count;
                    AddPanCacheToDic("FX_Frisbee_Collectspot", spotcount);
                }
                // Only time or move limits add a fly effect.
                if (levelData.LimitType == LimitType.time)
                {
                    AddPanCacheToDic("FX_AddTimeFly", 1);
                }
                else if (levelData.LimitType == LimitType.move)
                {
                    AddPanCacheToDic("FX_AddMoveFly", 1);
                }
                AddPanCacheToDic("FX_Score", totalCount);
                AddPanCacheToDic("FX_FlyToPan", 20);
                AddPanCacheToDic("FX_Switch", 2);
                AddPanCacheToDic("FX_ProperItem_Fly", 2);
                // One count-display prefab per normal block type, named by its numeric value with
                // count 4; since AddCache keeps the first count, a name added earlier keeps its
                // earlier count.
                for (int p = 0; p < listBlockTypes.Count; p++)
                {
                    string effectName = string.Format("Battle_EliminateCount_{0}", (int)listBlockTypes[p]);
                    AddCache(effectName, 4);
                }
                AddCache("Battle_DamageShow", 6);
                AddCache("Battle_HpShow", 5);
            }
        }

        /// <summary>
        /// Each name is a fixed Image_ piece added with count 1.
        /// </summary>
        void AddEnvelopsCache()
        {
            AddCache("Image_CornerLD");
            AddCache("Image_CornerLU");
            AddCache("Image_CornerRD");
            AddCache("Image_CornerRU");
            AddCache("Image_D");
            AddCache("Image_DU");
            AddCache("Image_L");
            AddCache("Image_LD");
            AddCache("Image_LDU");
            AddCache("Image_LR");
            AddCache("Image_LRD");
            AddCache("Image_LRDU");
            AddCache("Image_LRU");
            AddCache("Image_LU");
            AddCache("Image_R");
            AddCache("Image_RD");
            AddCache("Image_RDU");
            AddCache("Image_RU");
            AddCache("Image_U");
        }

        /// <summary>
        /// Caches the given count for each of these eight block ids, plus one switch effect.
        /// </summary>
        void AddRandomCrystalCache(int count)
        {
            AddCacheByBlockData(140092, count);//随机虹吸水晶
            AddCacheByBlockData(140107, count);
            AddCacheByBlockData(140105, count);
            AddCacheByBlockData(140103, count);
            AddCacheByBlockData(140106, count);
            AddCacheByBlockData(140102, count);
            AddCacheByBlockData(140104, count);
            AddCacheByBlockData(140134, count);
            AddPanCacheToDic("FX_Crystal_Switch", 1);
        }

        /// <summary>
        /// List form applies the same count to every id in the list.
        /// </summary>
        void AddCacheByBlockData(List<int> id, int count)
        {
            for (int i = 0; i < id.Count; i++)
            {
                AddCacheByBlockData(id[i], count);
            }
        }

        void AddCacheByBlockData(int id, int count)
        {
            // Skips unknown ids and non-positive counts. The prefab pool gets 1.4 times the count,
            // truncated (count 3 gives 4). Animation and fly/hit effects are added unless
            // IsSkillAndNotFive is true, and the elimination effect unless IsT is true, while the
            // choose halo always adds one. A BlockCacheData entry for the id adds its own prefab
            // and sprite.
            BlockInstanceData data = BlockInstanceDataManager.Instance.GetData(id);
            if (data != null && count > 0)
            {
                AddPanCacheToDic(data.Prefab, (int)(count * 1.4f));
                if (!CoreDefine.IsSkillAndNotFive(id))
                {
                    AddPanCacheToDic(data.AniName, count);
                    AddPanCacheToDic(data.BlockFlyCharEffectData.EliNames, count);
                    AddPanCacheToDic(data.BlockHitCharEffectData.EliNames, count);
                }

                AddPanCacheToDic(data.ChooseHalo);
                AddPanCacheToDic(data.EffectData.ExplodeName, count);
                if (!CoreDefine.IsT(id))
                {
                    AddPanCacheToDic(data.EffectData.EliNames, count);
                }

                AddSpriteCache(data.Name);
                AddSpriteCache(data.FallFx);
                AddSpriteCache(data.ChooseFX);
                BlockCacheData cacheData = BlockCacheDataManager.Instance.GetData(id);
                if (cacheData != null)
                {
                    AddPanCacheToDic(cacheData.CachePrefab, count);
                    AddSpriteCache(cacheData.CacheSprite);
                }
            }
        }

        void AddCacheByBlockBuffData(int id, int count = 1)
        {
            // Adds the buff prefab and its hit and fly effects, all with the same count; unknown
            // ids add nothing.
            BlockBuffData data = BlockBuffDataManager.Instance.GetData(id);
            if (data != null)
            {
                AddPanCacheToDic(data.Prefab, count);
                AddPanCacheToDic(data.EffectData.EliNames, count);
                AddPanCacheToDic(data.EffectData.ExplodeName, count);
                AddPanCacheToDic(data.FlyEffectData.EliNames, count);
                AddPanCacheToDic(data.FlyEffectData.ExplodeName, count);
                AddSpriteCache(data.Name);
            }
        }

        void AddCacheByPanBlockData(int id, int count = 1)
        {
            // Every known cell except 160001 adds one shared BlockBG and its sprite, and 160011
            // also adds its roll effects. Elimination and explode effects are added for all known
            // ids.
            PanBlockData data = PanBlockDataManager.Instance.GetData(id);
            if (data != null)
            {
                if (data.Id != 160001)
                {
                    AddPanCacheToDic("BlockBG");
                    AddSpriteCache(data.Name);
                }
                if (data.Id == 160011)
                {
                    AddPanCacheToDic("FX_PanBlock_Roll_Tips_Green", 1);
                    AddPanCacheToDic("FX_PanBlock_Roll_Tips_Red", 1);
                    AddPanCacheToDic("FX_PanBlock_Roll_Tips_Yellow", 1);
                    AddPanCacheToDic("FX_PanBlock_Roll_Roll1", 1);
                    AddPanCacheToDic("FX_PanBlock_Roll_Roll1", 1);
                    AddSpriteCache("PanBlock_RollPan");
                }
                AddPanCacheToDic(data.EffectData.EliNames, count);
                AddPanCacheToDic(data.EffectData.ExplodeName, count);
            }
        }

        void AddCacheByTransporterData(int id, int count = 1)
        {
            // Entrances and exits use different prefabs; ids that are neither add nothing.
            if (CoreDefine.IsTransporterIn((TransporterType)id))
            {
                AddPanCacheToDic("Pre_TransIn", count);
            }
            else if (CoreDefine.IsTransporterOut((TransporterType)id))
            {
                AddPanCacheToDic("Pre_TransOut", count);
            }
        }

        void AddCacheByMates()
        {
            // The demo level uses the demo squad, otherwise the on-battle characters. Each
            // character adds its model, skills, weapon skills, character-skill prefab and
            // equipment, and the hero is added afterwards.
            List<GameCharacterData> battleCharData = new List<GameCharacterData>();
            if (GameManager.Instance.CurrentLevel == GameUtility.DemoLevelID)//试玩
            {
                battleCharData = Singleton<UserDataManager>.Instance.UserCharacterData.GetDemoLevelOnBattleCharacter();
            }
            else
            {
                battleCharData = Singleton<UserDataManager>.Instance.UserCharacterData.GetAllOnBattleCharacter(false);
            }
            for (int p = 0; p < battleCharData.Count; p++)
            {
                AddCacheByOnePlayer(battleCharData[p].DataId);
                AddCacheBySkill(battleCharData[p].Data.NormalSkill);
                AddCacheBySkill(battleCharData[p].GetWeaponSkillId());
                AddCacheBySkill(battleCharData[p].GetWeaponAtkSkillId());
                AddCache(string.Format("CharacterSkill_{0}", battleCharData[p].DataId));
                CacheEquip(battleCharData[p]);
            }
            AddHeroCache();
        }

        void AddCacheByEnemies(LevelData data)
        {
            // Wanted levels cache every listed enemy, other levels only the single Enemy id. The
            // two particles are created immediately under this transform rather than queued.
            if (data.LevelType == LevelType.Wanted)
            {
                for (int p = 0; p < data.WantedEnemyList.Count; p++)
                {
                    AddCacheByOnePlayer(data.WantedEnemyList[p].CharacterId);
                }
            }
            else
            {
                AddCacheByOnePlayer(data.Enemy);
            }
            ParticleFactory.CreatParticle(40036, transform);
            ParticleFactory.CreatParticle(40037, transform);
        }

        void AddHeroCache()
        {
            // The demo level uses the demo hero. An unarmed hero uses the _NW model variant, and
            // only an armed hero adds the character-skill prefab; skills and equipment are added
            // whenever the hero has data.
            HeroData heroData = null;
            if (GameManager.Instance.CurrentLevel == GameUtility.DemoLevelID)//试玩
            {
                heroData = Singleton<UserDataManager>.Instance.UserCharacterData.GetDemoHero();
            }
            else
            {
                heroData = Singleton<UserDataManager>.Instance.UserCharacterData.HeroData;
            }
            if (heroData.Data != null)
            {
                CharModelData modelData = CharModelDataManager.Instance.GetData(heroData.Data.ModelId);
                if (modelData != null)
                {
                    if (heroData.GetWeaponData() != null)
                    {
                        AddCache(modelData.ModelName);
                        AddCache(string.Format("CharacterSkill_{0}", heroData.DataId));
                    }
                    else
                    {
                        AddCache(modelData.ModelName + "_NW");
                    }
                }
                AddCacheBySkill(heroData.Data.NormalSkill);
                AddCacheBySkill(heroData.GetWeaponSkillId());
                AddCacheBySkill(heroData.GetWeaponAtkSkillId());

                CacheEquip(heroData);
                for (int p = 0; p < heroData.Data.ActiveSkill.Count; p++)
                {
                    AddCacheBySkill(heroData.Data.ActiveSkill[p]);
                }
                for (int q = 0; q < heroData.Data.PassiveSkill.Count; q++)
                {
                    AddCacheBySkill(heroData.Data.PassiveSkill[q]);
                }
            }
        }

        void AddCacheByOnePlayer(int charid)
        {
            // Unknown character ids add nothing, and a missing model still lets the skills be
            // added.
            CharacterData data = CharacterDataManager.Instance.GetData(charid);
            if (data != null)
            {
                CharModelData modelData = CharModelDataManager.Instance.GetData(data.ModelId);
                if (modelData != null)
                {
                    AddCache(modelData.ModelName);
                }
                AddCacheBySkill(data.NormalSkill);
                for (int p = 0; p < data.ActiveSkill.Count; p++)
                {
                    AddCacheBySkill(data.ActiveSkill[p]);
                }
                for (int q = 0; q < data.PassiveSkill.Count; q++)
                {
                    AddCacheBySkill(data.PassiveSkill[q]);
                }
            }
        }

        void AddCacheBySkill(int skillid)
        {
            // Adds the skill's particles and bullet; block skills also add the converted block
            // type, the fly effects and the buff, each with count 5.
            SkillData skillData = SkillDataManager.Instance.GetData(skillid);
            if (skillData != null)
            {
                AddCacheByParticle(skillData.SkillAction.PreParticle);
                AddCacheByParticle(skillData.SkillAction.AtkParticle);
                AddCache(skillData.SkillAction.Bullet);
                AddCacheByParticle(skillData.SkillAction.BulletParticle);
                AddCacheByParticle(skillData.SkillAction.AoeParticle);
                AddCacheByParticle(skillData.SkillAction.HiterParticle);
                if (skillData.Type == SkillType.Block)
                {
                    BlockSkillData blockSkillData = BlockSkillDataManager.Instance.GetData(skillData.TypeArg1);
                    if (blockSkillData != null)
                    {
                        AddCacheByBlockData(blockSkillData.ToType, 5);
                        AddCache(blockSkillData.FlyName, 5);
                        AddCache(blockSkillData.FlyEndEffect, 5);
                        AddCacheByBlockBuffData(blockSkillData.ToBuffType, 5);
                        // The profile pool size is the target area, and a zero or negative area
                        // still caches one. Example: a 3 by 2 target gives 6.
                        int total = blockSkillData.ToTargetArg2.width * blockSkillData.ToTargetArg2.height;
                        AddPanCacheToDic(blockSkillData.ProfileName, Mathf.Max(1, total));
                    }
                }
            }
        }

        void AddCacheByParticle(int particleid)
        {
            // Unknown particle ids add nothing.
            ParticleData particleData = ParticleDataManager.Instance.GetData(particleid);
            if (particleData != null)
            {
                AddCache(particleData.ParticleName);
            }
        }

        void AddOnBattleMatesModel()
        {
            // World-side preload for the squad: the model, weapon block sprite and equipment of
            // each on-battle character, then the hero, the panels for the level the player would
            // enter next, and friend portraits for the ranking.
            List<GameCharacterData> battleCharData = Singleton<UserDataManager>.Instance.UserCharacterData.GetAllOnBattleCharacter(false);
            // On the first level index with the start tutorial unfinished, one extra fixed
            // character is added to the list.
            if (Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex == 0 && !Singleton<UserDataManager>.Instance.UserInfoData.IsTutorialComplete(TutorialType.StartGame))
            {
                battleCharData.Add(new GameCharacterData(60003));//教学关特殊处理
            }
            // One avatar render per listed character, plus one more.
            AddCache("AvatarRender", battleCharData.Count + 1);

            for (int p = 0; p < battleCharData.Count; p++)
            {
                CharModelData modelData = CharModelDataManager.Instance.GetData(battleCharData[p].Data.ModelId);
                if (modelData != null)
                {
                    AddCache(modelData.ModelName);
                }
                CacheBlockTypeSprite(battleCharData[p].GetWeaponBlockType());

                CacheEquip(battleCharData[p]);
            }

            HeroData data = Singleton<UserDataManager>.Instance.UserCharacterData.HeroData;
            if (data.Data != null)
            {
                CharModelData modelData = CharModelDataManager.Instance.GetData(data.Data.ModelId);
                if (modelData != null)
                {
                    if (data.GetWeaponData() != null)
                    {
                        AddCache(modelData.ModelName);
                    }
                    else
                    {
                        AddCache(modelData.ModelName + "_NW");
                    }
                }
                List<BlockType> listBlockType = data.AllBlockType;
                for (int p = 0; p < listBlockType.Count; p++)
                {
                    CacheBlockTypeSprite(listBlockType[p]);
                }

                CacheEquip(data);
            }

            LevelData levelData = null;
            // A current level of 0 maps to 150001; otherwise the next level is used, or the
            // current one when it is already the highest.
            if ((int)Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevel == 0)
            {
                levelData = LevelDataManager.Instance.GetData(150001);
            }
            else if(!Singleton<UserDataManager>.Instance.UserLevelData.IsCurrentMaxLevel())
            {
                levelData = LevelDataManager.Instance.GetData((int)Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevel + 1);
            }
            else
            {
                levelData = LevelDataManager.Instance.GetData((int)Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevel);
            }

            if (levelData != null)
            {//添加关卡画面panel
                AddUIToCacheList(UIPanelType.LevelPanel);
                SpriteUtility.GetPortrait((int)Singleton<UserDataManager>.Instance.UserInfoData.IconIndex);
                if (levelData.LevelType == LevelType.Normal)//普通关卡小怪头像
                {
                    AddSpriteCache(levelData.LevelIcon);
                }
                else if (levelData.LevelType == LevelType.High)//签到关卡
                {
                    AddUIToCacheList(UIPanelType.HighLevelPanel);
                    // For High levels, every level in the same pool adds its enemy model and each
                    // reward's icon, plus frame and background sprites that differ for pieces.
                    List<int> ids = LevelDataManager.Instance.GetAllHighLevelByPool(levelData.LevelPool);
                    //奖励界面及npc图标
                    for (int p = 0; p < ids.Count; p++)
                    {
                        LevelData data0 = LevelDataManager.Instance.GetData(ids[p]);
                        if (data0 != null)
                        {
                            CharacterData cData = CharacterDataManager.Instance.GetData(data0.Enemy);
                            if (cData != null)
                            {
                                CharModelData clData = CharModelDataManager.Instance.GetData(cData.ModelId);
                                if (clData != null)
                                {
                                    AddCache(clData.ModelName);
                                }
                            }

                            List<UserItemData> rewards = HighLevelRewardDataManager.Instance.GetAllRewardByLevel(data0.Id);
                            for (int q = 0; q < rewards.Count; q++)
                            {
                                AddSpriteCache(rewards[q].Data.ItemIcon);
                                if (rewards[q].Data.ItemType == ItemType.Piece)
                                {
                                    AddSpriteCache("icon_PieceBg0");
                                    AddSpriteCache("icon_PieceFrame0");
                                }
                                else
                                {
                                    AddSpriteCache("icon_Bg1");
                                    AddSpriteCache("icon_Frame2");
                                }
                            }
                        }
                    }
                }
                //体力不足弹出体力购买界面
                if (Singleton<UserDataManager>.Instance.UserCurrencyData.Energy < levelData.LevelCost)
                {
                    AddUIToCacheList(UIPanelType.EnergyPanel);
                }
            }
            //排行榜头像缓存
            List<FriendInfo> infos = Singleton<UserDataManager>.Instance.UserInfoData.Friends;
            // Portraits are cached only with more than three friends, and only for friends not
            // using a social head or lacking a social portrait.
            if (infos.Count > 3)
            {
                AddSpriteCache("RankPanel_Rank2");
                AddSpriteCache("RankPanel_Rank3");
                for (int p = 0; p < infos.Count; p++)
                {
                    if (infos[p].IsUseSocialHead == 0 || infos[p].SocialPortrait == null)
                    {
                        string portraitName = GameConfigDataManager.Instance.GetIconStr(infos[p].IconIndex);
                        AddSpriteCache(portraitName);
                    }
                }
            }
        }

        void CacheEquip(GameCharacterData data)
        {
            // Adds the object of every equipped item that has avatar data.
            List<int> listEquips = data.EquipmentInfo();
            for (int p = 0; p < listEquips.Count; p++)
            {
                AvatarItemData avatarData = AvatarItemDataManager.Instance.GetData(listEquips[p]);
                if (avatarData != null)
                {
                    AddCache(avatarData.ItemObjectName);
                }
            }
        }

        void CacheBlockTypeSprite(BlockType type)
        {
            // BlockType.None adds nothing; other types map to a SkillShow_ sprite named by the
            // enum's number.
            if (type != BlockType.None)//替换为图集
            {
                string spriteName = string.Format("SkillShow_{0}", (int)type);
                AddSpriteCache(spriteName);
            }
        }

        void AddUICache()
        {
            // Queues world menu panels. When the level index is above 3, panels follow the
            // new-mark flags; after that, indexes 0, 1, 6 and 10 add tutorial panels while that
            // tutorial is unfinished. A panel queued by both parts is kept once.
            int index = Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex;
            if (index > 3)
            {
                if (GameUIManager.Instance.GetIsNewMask(NewMaskType.SevenDayReward))
                {
                    AddUIToCacheList(UIPanelType.SevenDayRewardPanel);
                }
                if (GameUIManager.Instance.GetIsNewMask(NewMaskType.WorldTree))
                {
                    AddUIToCacheList(UIPanelType.WorldTreePanel);
                    AddUIToCacheList(UIPanelType.AdventurePanel);
                }
                AddUIToCacheList(UIPanelType.CharSystemPanel);
                AddUIToCacheList(UIPanelType.LvUpSystemPanel);
                if (GameUIManager.Instance.GetIsNewMask(NewMaskType.FreeCall))
                {
                    AddUIToCacheList(UIPanelType.CallStorePanel);
                }
                if (GameUIManager.Instance.GetIsNewMask(NewMaskType.StarQuest))
                {
                    AddUIToCacheList(UIPanelType.StarQuestPanel);
                }
                if (GameUIManager.Instance.GetIsNewMask(NewMaskType.WantedCanPlay))
                {
                    AddUIToCacheList(UIPanelType.WantedPanel);
                    // A random wanted level is chosen and its enemies are cached along with the
                    // wanted panel.
                    LevelData data = LevelDataManager.Instance.GetSafeData(LevelDataManager.Instance.RandomWantedLevel());
                    for (int p = 0; p < data.WantedEnemyList.Count; p++)
                    {
                        AddCacheByOnePlayer(data.WantedEnemyList[p].CharacterId);
                    }
                }
                if (GameUIManager.Instance.GetIsNewMask(NewMaskType.WeekBattleCanPlay))
                {
                    AddUIToCacheList(UIPanelType.WeekBattlePanel);
                }
                if (GameUIManager.Instance.GetIsNewMask(NewMaskType.DivCanCallCard))
                {
                    AddUIToCacheList(UIPanelType.DivinationPanel);
                }
                if (GameUIManager.Instance.GetIsNewMask(NewMaskType.CharStore))
                {
                    AddUIToCacheList(UIPanelType.CharStorePanel);
                }
                if (GameUIManager.Instance.GetIsNewMask(NewMaskType.CompoundItem))
                {
                    AddUIToCacheList(UIPanelType.PackagePanel);
                    AddCache("FX_compose");
                }
            }
            // Any other index adds nothing here.
            switch (index)
            {
                case 0:
                    if (!Singleton<UserDataManager>.Instance.UserInfoData.IsTutorialComplete(TutorialType.StartGame))//教学关教程 
                    {
                        AddUIToCacheList(UIPanelType.CallStorePanel);
                        AddUIToCacheList(UIPanelType.NewCharPanel);
                        AddUIToCacheList(UIPanelType.CharSystemPanel);
                        AddCache("CharItem");
                        AddCache("CharShow_0");
                        AddCache("CharShow_0_Effect");
                        AddSpriteCache("icon_huohu1");
                        AddSpriteCache("icon_clothes_qihong_1");
                    }
                    break;
                case 1:
                    if (!Singleton<UserDataManager>.Instance.UserInfoData.IsTutorialComplete(TutorialType.EquipWeapon))//装备武器
                    {
                        AddUIToCacheList(UIPanelType.CharSystemPanel);
                        AddUIToCacheList(UIPanelType.LvUpSystemPanel);
                        AddCache("Char_MoLi_xiulian");
                        AddCache("Char_MoLi_toulan");
                        AddSpriteCache("icon_longjing");
                        AddSpriteCache("icon_PieceFrame");
                        AddSpriteCache("icon_PieceBg");
                        AddSpriteCache("Package_SelectImagePiece");
                        AddSpriteCache("icon_xunlianbaodai");
                        AddCache("FX_Charwear");
                        AddSpriteCache("icon_tiptextHadEquip");
                        AddSpriteCache("tutorial_moli_1");
                        AddCache("Avatar_BaiYu_weaponRight_moli");
                    }
                    break;
                case 6:
                    if (!Singleton<UserDataManager>.Instance.UserInfoData.IsTutorialComplete(TutorialType.ChangeName))//修改玩家名字
                    {
                        AddUIToCacheList(UIPanelType.SettingPanel);
                    }
                    break;
                case 10:
                    if (!Singleton<UserDataManager>.Instance.UserInfoData.IsTutorialComplete(TutorialType.GetHonghunPiece))//虹芯教程
                    {
                        AddUIToCacheList(UIPanelType.PackagePanel);
                        AddUIToCacheList(UIPanelType.CharSystemPanel);
                    }
                    break;
            }
        }

        void AddTutorialCache()
        {
            // Acts only for battles: when a tutorial can start at battle start on this level, its
            // plot prefab is loaded synchronously to read the manual names of its dialogue units.
            // It is also sent for caching with no callback, so that request is not tracked by
            // progress.
            Level level = LevelManager.Instance.LoadingLevel;
            if (level == Level.Battle)
            {
                int levelid = GameManager.Instance.CurrentLevel;
                TutorialData data = TutorialDataManager.Instance.GetCanStartTutorialData(levelid, TutorialStartType.StartBattle);
                if (data != null)
                {
                    GameObject tutorialObj = Singleton<AssetManager>.Instance.Load<GameObject>(data.PlotName);
                    Singleton<AssetManager>.Instance.CacheGameObject(data.PlotName, 1, null);
                    if (tutorialObj != null)
                    {
                        DialoguePlotUnit[] dialoguePlotUnits = tutorialObj.GetComponentsInChildren<DialoguePlotUnit>(true);
                        for (int i = 0; i < dialoguePlotUnits.Length; i++)
                        {
                            AddCache(dialoguePlotUnits[i].ManualName);
                        }
                        AddCache("_BattlePlotDialogue");
                        AddCache("_PlotMask");
                    }
                }
            }
        }

        void AddUIToCacheList(UIPanelType type)
        {
            // Keeps each panel type once, in the order first added.
            if (!m_UICacheList.Contains(type))
            {
                m_UICacheList.Add(type);
            }
        }

        void AddCache(string filename, int count = 1)
        {
            // Trims the name and ignores empty results; an existing name keeps its original count.
            // Example: AddCache("X", 4) after AddCache("X") leaves the count at 1.
            filename = filename.Trim();
            if (string.IsNullOrEmpty(filename))
            {
                return;
            }
            if (!m_CacheList.Exists(s => s.Cache == filename))
            {
                CacheData cacheData = new CacheData();
                cacheData.Cache = filename;
                cacheData.Count = count;
                m_CacheList.Add(cacheData);
            }
        }

        void AddPanCacheToDic(string name, int count = 1)
        {
            // Empty names and non-positive counts are ignored, and repeats add up. Example:
            // BlockBG added for three cells totals 3.
            if (string.IsNullOrEmpty(name) || count <= 0)
                return;

            if (m_Pancache.ContainsKey(name))
                m_Pancache[name] = m_Pancache[name] + count;
            else
            {
                m_Pancache[name] = count;
            }
        }

        void AddPanCacheToDic(List<string> name, int count = 1)
        {
            // A null list adds nothing; each name in it gets the same count.
            if (name != null)
            {
                for (int p = 0; p < name.Count; p++)
                {
                    AddPanCacheToDic(name[p], count);
                }
            }
        }

        void AddSpriteCache(string name)
        {
            // Trims the name, ignores empty results and keeps each sprite name once.
            name = name.Trim();
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            if (!m_SpriteCacheList.Contains(name))
            {
                m_SpriteCacheList.Add(name);
            }
        }

        void AddSpriteCache(List<string> name)
        {
            if (name != null)
            {
                for (int p = 0; p < name.Count; p++)
                {
                    AddSpriteCache(name[p]);
                }
            }
        }

        void InitLoadingTips()
        {
            // Resets the tip state, picks random text tips (at most m_MaxTipCount is requested)
            // and one image tip, and caches that image's sprite before ShowNextTips looks it up.
            // Then it starts the rotation.
            m_TipTextList.Clear();
            m_TipImageDataList.Clear();
            m_TipCurrentIndex = 0;

            Dictionary<int, CSVData> listTextData = TipTextDataManager.Instance.m_DataList;
            Dictionary<int, CSVData> listImageData = TipImageDataManager.Instance.m_DataList;

            List<int> listIndex = new List<int>(listTextData.Keys);
            List<int> result = ListExtension.RandomSelectList(listIndex, m_MaxTipCount);
            for (int i = 0; i < result.Count; i++)
            {
                TipTextData textData = listTextData[result[i]] as TipTextData;
                m_TipTextList.Add(textData.Text);
            }

            listIndex = new List<int>(listImageData.Keys);
            result = ListExtension.RandomSelectList(listIndex, 1);
            for (int i = 0; i < result.Count; i++)
            {
                TipImageData imageData = listImageData[result[i]] as TipImageData;
                m_TipImageDataList.Add(imageData);
                SpriteUtility.CacheSprite(imageData.ImageName);
            }

            StartCoroutine(ShowNextTips());
        }

        IEnumerator ShowNextTips()
        {
            // Shows one text and one image, advances the index, and after five seconds starts a
            // fresh copy of itself; the rotation ends only when coroutines are stopped or the
            // object is destroyed. Example: with 3 texts and 1 image, an index of 4 shows text 1
            // and image 0.
            int tipsIndex = m_TipCurrentIndex % m_TipTextList.Count;
            m_TipText.text = m_TipTextList[tipsIndex];

            tipsIndex = m_TipCurrentIndex % m_TipImageDataList.Count;
            TipImageData imageData = m_TipImageDataList[tipsIndex];
            m_TipImage.sprite = SpriteUtility.GetSprite(imageData.ImageName);
            m_TipImage.SetNativeSize();
            // An ImagePos of exactly two values sets x and y; any other length falls back to the
            // fixed default position.
            if (imageData.ImagePos.Count == 2)
            {
                m_TipImage.transform.localPosition = new Vector3(imageData.ImagePos[0], imageData.ImagePos[1]);
            }
            else
            {
                m_TipImage.transform.localPosition = new Vector3(320, 630);
            }
            m_TipCurrentIndex++;

            yield return new WaitForSeconds(5);
            StartCoroutine(ShowNextTips());
        }
    }
}
