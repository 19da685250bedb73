/*
 * Loads every game configuration table at startup by pairing each table key with the data manager
 * that parses it, then handing that manager the table's text. Init rebuilds the key-to-manager map
 * through InitManager and starts the LoadDataFromAssetManager coroutine. For each key, the
 * coroutine asks the AssetManager where the key is stored and fetches the text through
 * LoadGameDataText, either from a loaded TextAsset or from a compiled-in Buildin class. After all
 * keys are processed it raises GameManager's init progress, waits one frame, sets InitOK and calls
 * GameManager.InitGameDataCallBack. PreInitStringData runs the same fetch-and-load for StringData
 * alone, and GetHead is a separate id helper.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using PelviRio;
using System.Collections.Generic;

namespace Garvibex
{
    /// <summary>
    /// Owns the table registry and the ready flag only; each registered manager is reached through
    /// its own static Instance, so this class holds no parsed rows itself.
    /// </summary>
    public class GameDataManager : Singleton<GameDataManager>
    {
        private GameDataManager()
        {

        }

        /// <summary>
        /// False from the start of Init until the coroutine has processed every key and waited one
        /// frame; PreInitStringData never touches it.
        /// </summary>
        private bool m_InitGameDataOk = false;
        /// <summary>
        /// Read-only view of the flag. Callers polling it see true even when some tables were
        /// skipped because their text came back empty, since a skip only logs an error.
        /// </summary>
        public bool InitOK
        {
            get
            {
                return m_InitGameDataOk;
            }
        }

        /// <summary>
        /// Maps a table key to the manager that parses it. The key string does double duty: it is
        /// passed to AssetManager for the folder check and the TextAsset load, and it must equal a
        /// case label in LoadGameDataText for the built-in path.
        /// </summary>
        private Dictionary<string, IDataResolver> m_DataManagers = new Dictionary<string, IDataResolver>();

        /// <summary>
        /// Rebuilds the registry from scratch. Adding a table means adding an entry here and, if
        /// the table can be built in, a matching case in LoadGameDataText; every key currently
        /// registered has such a case, in the same order.
        /// </summary>
        private void InitManager()
        {
            // Dictionary.Add throws on a duplicate key, so clearing first lets Init run more than
            // once without an ArgumentException.
            m_DataManagers.Clear();

            // This key starts with a lower-case letter; the switch match is case-sensitive, so the
            // spelling here and in LoadGameDataText must stay identical.
            m_DataManagers.Add("levelResCacheData", LevelCacheDataManager.Instance);
            m_DataManagers.Add("SkillActionData", SkillActionDataManager.Instance);
            m_DataManagers.Add("SkillRangeData", SkillRangeDataManager.Instance);
            m_DataManagers.Add("SkillData", SkillDataManager.Instance);
            m_DataManagers.Add("BlockSkillData", BlockSkillDataManager.Instance);
            m_DataManagers.Add("BattleBuffData", BattleBuffDataManager.Instance);
            m_DataManagers.Add("ParticleData", ParticleDataManager.Instance);
            m_DataManagers.Add("CharModelData", CharModelDataManager.Instance);
            m_DataManagers.Add("CharacterData", CharacterDataManager.Instance);
            m_DataManagers.Add("MoveData", MoveDataManager.Instance);
            m_DataManagers.Add("GroupEquipData", GroupEquipDataManager.Instance);
            m_DataManagers.Add("MatesEquipData",MatesEquipDataManager.Instance);
            m_DataManagers.Add("ItemData",ItemDataManager.Instance); 
            m_DataManagers.Add("CharRewardData",CharRewardDataManager.Instance);
            m_DataManagers.Add("EliminateData", EliminateDataManager.Instance);
            m_DataManagers.Add("ExplodeData", ExplodeDataManager.Instance);
            m_DataManagers.Add("MatchData", MatchDataManager.Instance);
            m_DataManagers.Add("TurnData", TurnDataManager.Instance);
            m_DataManagers.Add("AutoMoveData",AutoMoveDataManager.Instance);
            m_DataManagers.Add("BlockTriggerData", BlockTriggerDataManager.Instance);
            m_DataManagers.Add("BlockTargetData", BlockTargetDataManager.Instance);
            m_DataManagers.Add("BlockEffectData", BlockEffectDataManager.Instance);
            m_DataManagers.Add("BlockExtraData", BlockExtraDataManager.Instance);
            m_DataManagers.Add("BlockObstacleData", BlockObstacleDataManager.Instance);
            m_DataManagers.Add("BlockInstanceData", BlockInstanceDataManager.Instance);
            m_DataManagers.Add("BlockCacheData", BlockCacheDataManager.Instance);
            m_DataManagers.Add("BlockBuffData", BlockBuffDataManager.Instance);
            m_DataManagers.Add("BattleSpeObjectData", BattleSpeObjectDataManager.Instance);
            m_DataManagers.Add("LevelPanData",LevelPanDataManager.Instance);
            m_DataManagers.Add("WantedData",WantedDataManager.Instance);
            m_DataManagers.Add("WeekBattleData", WeekBattleDataManager.Instance);
            m_DataManagers.Add("LevelData", LevelDataManager.Instance);
            m_DataManagers.Add("PanBlockData", PanBlockDataManager.Instance);
            m_DataManagers.Add("TransporterData", TransporterDataManager.Instance);
            m_DataManagers.Add("TutorialData", TutorialDataManager.Instance);
            // StringData is registered like any other table, so even after PreInitStringData has
            // loaded it, the main pass fetches it again, calls ResetData and loads it a second
            // time.
            m_DataManagers.Add("StringData", StringDataManager.Instance);
            m_DataManagers.Add("AvatarItemData", AvatarItemDataManager.Instance);
            m_DataManagers.Add("BlockSpecialData", BlockSpecialDataManager.Instance);
            m_DataManagers.Add("HeroLvUpData", HeroLvUpDataManager.Instance);
            m_DataManagers.Add("LvUpRewardData", LvUpRewardDataManager.Instance);
            m_DataManagers.Add("LotteryDrawData", LotteryDrawDataManager.Instance);
            m_DataManagers.Add("SpeLotteryData", SpeLotteryDataManager.Instance);
            m_DataManagers.Add("DivinationData",DivinationDataManager.Instance);
            m_DataManagers.Add("FirCallOneData", FirCallOneDataManager.Instance);
            m_DataManagers.Add("FirCallTenData", FirCallTenDataManager.Instance);
            m_DataManagers.Add("ActLotteryData", ActLotteryDataManager.Instance);
            m_DataManagers.Add("ActSpeLotteryData", ActSpeLotteryDataManager.Instance);
            m_DataManagers.Add("StoreCashData",StoreCashDataManager.Instance);
            m_DataManagers.Add("StoreGiftBoxData", StoreGiftBoxDataManager.Instance);
            m_DataManagers.Add("StoreItemData", StoreItemDataManager.Instance);
            m_DataManagers.Add("StoreCoinData", StoreCoinDataManager.Instance);
            m_DataManagers.Add("DialogData", DialogDataManager.Instance);
            m_DataManagers.Add("HighLevelRewardData", HighLevelRewardDataManager.Instance);
            m_DataManagers.Add("StarQuestData", StarQuestDataManager.Instance);
            m_DataManagers.Add("LevelSceneData", LevelSceneDataManager.Instance);
            m_DataManagers.Add("ActiveData", ActiveDataManager.Instance);
            m_DataManagers.Add("SignData", SignDataManager.Instance);
            m_DataManagers.Add("TotalSignData", TotalSignDataManager.Instance);
            m_DataManagers.Add("GameConfigData", GameConfigDataManager.Instance);
            m_DataManagers.Add("EnergyLvData", EnergyLvDataManager.Instance);
            m_DataManagers.Add("UnLockLevelData", UnLockLevelDataManager.Instance);
            m_DataManagers.Add("UnLockFuncData",UnLockFuncDataManager.Instance);
            m_DataManagers.Add("TutorialPlotData", TutorialPlotDataManager.Instance);
            m_DataManagers.Add("SensitiveWordsData", SensitiveWordsDataManager.Instance);
            m_DataManagers.Add("WorldTreeUnLockData", WorldTreeUnLockDataManager.Instance);
            m_DataManagers.Add("MingFruitData", MingFruitDataManager.Instance);
            m_DataManagers.Add("SevenDayRewardData", SevenDayRewardDataManager.Instance);
            m_DataManagers.Add("DailyTaskData", DailyTaskDataManager.Instance); 
            m_DataManagers.Add("CodeRewardData", CodeRewardDataManager.Instance);
            m_DataManagers.Add("UIAnimationData", UIAnimationDataManager.Instance);
            m_DataManagers.Add("IAPData", IAPDataManager.Instance);
            m_DataManagers.Add("PRIDETOChannelData", PRIDETOChannelDataManager.Instance);
            m_DataManagers.Add("TipTextData", TipTextDataManager.Instance);

            m_DataManagers.Add("TipImageData", TipImageDataManager.Instance);
            m_DataManagers.Add("MapLandData", MapLandDataManager.Instance);

            m_DataManagers.Add("SlotData", SlotDataManager.Instance);
            m_DataManagers.Add("AdData", AdDataManager.Instance);
            m_DataManagers.Add("SpeLoginRewardData", SpeLoginRewardDataManager.Instance);

        }


        /// <summary>
        /// Entry point for the full load. Unity runs a started coroutine immediately up to its
        /// first yield, so all tables are parsed and InitProgress is raised before this method
        /// returns. Only InitOK and the GameManager callback wait for the next frame.
        /// </summary>
        public void Init()
        {
            GameDebug.Log("start load gamedata");

            // Cleared before the reload so that anything polling InitOK during a repeated Init
            // sees not-ready until the new pass finishes.
            m_InitGameDataOk = false;
            // The registry has to be filled before the coroutine starts, because the coroutine
            // enumerates it.
            InitManager();
            StartCoroutine(LoadDataFromAssetManager());
        }

        /// ///////////////////////////////////////////////////////////
        //////  预先加载 StringData
        //    只要有读取语言表的地方 . 都需要预先加载 StringData;
        public void PreInitStringData()
        {
            // Uses the same source decision as the main loop: a key whose save folder is
            // buildinconfig is read from its compiled-in Buildin class, and anything else goes
            // through the AssetManager. This runs synchronously and leaves InitOK untouched.
            bool isbuildin = Singleton<AssetManager>.Instance.GetAssetSaveFolder("StringData") == AssetSaveFolder.buildinconfig;
            string xmlText = LoadGameDataText("StringData", isbuildin);
            if (!string.IsNullOrEmpty(xmlText))
            {
                // ResetData runs only once text has been found, so a failed fetch leaves whatever
                // StringData already held in place.
                StringDataManager.Instance.ResetData();
                StringDataManager.Instance.LoadDataFromAsset(xmlText,isbuildin);
                
            }
            else
            {
                // On empty text nothing is reset or loaded and no exception is raised; this log
                // entry is the only trace.
                GameDebug.LogError("ResourcesXML is NULL,File Name = " + "StringData");
            }
        }

        #region LoadFromBuildInConfig



        /// <summary>
        /// Processes each registered key in one pass: decide the source, fetch the text, and on
        /// success reset and reload that manager. Dictionary enumeration order is not a documented
        /// guarantee, so no manager's load should depend on another having loaded earlier in this
        /// loop. An exception thrown by a manager's LoadDataFromAsset ends the coroutine, which
        /// leaves InitOK false and the callback uncalled.
        /// </summary>
        IEnumerator LoadDataFromAssetManager()
        {
            foreach (KeyValuePair<string, IDataResolver> kv in m_DataManagers)
            {
                // The folder is checked per key, so built-in and asset-loaded tables can be mixed
                // in one pass.
                bool isbuildin = Singleton<AssetManager>.Instance.GetAssetSaveFolder(kv.Key) == AssetSaveFolder.buildinconfig;
                string xmlText = LoadGameDataText(kv.Key, isbuildin);
                if (!string.IsNullOrEmpty(xmlText))
                {
                    // ResetData is called only once text is in hand, so a table whose fetch comes
                    // back empty is neither reset nor reloaded and keeps whatever it held before.
                    kv.Value.ResetData();
                    kv.Value.LoadDataFromAsset(xmlText, isbuildin);
                }
                else
                {
                    // Missing text stops neither the loop nor the final InitOK = true; the
                    // remaining keys still load.
                    GameDebug.LogError("ResourcesXML is NULL,File Name = " + kv.Key);
                }
            }

            // Added once for the whole data pass, not once per table. It comes before the yield,
            // so it lands in the same frame as the parsing.
            Singleton<GameManager>.Instance.InitProgress += 2;


            // Yielding an ordinary value makes Unity resume the coroutine on the next frame, so
            // the ready flag and the callback arrive one frame after all tables are loaded.
            yield return 1;

            // Set before the callback so that code run from InitGameDataCallBack already sees
            // InitOK as true.
            m_InitGameDataOk = true;

            // Apart from polling InitOK, this call is the only completion signal GameManager
            // receives.
            Singleton<GameManager>.Instance.InitGameDataCallBack();

        }

        /// <summary>
        /// Returns the raw table text for a key, or string.Empty when nothing is found. With
        /// isbuildin false it loads a TextAsset through AssetManager, using the key as the asset
        /// name. With isbuildin true it creates the Buildin class for that key and reads its member
        /// of the same name. A key with no case in the switch yields string.Empty, which callers
        /// treat as a missing table.
        /// </summary>
        public string LoadGameDataText(string key, bool isbuildin)
        {
            string Text = string.Empty;

            if (!isbuildin)
            {
                TextAsset xmlTextAsset = Singleton<AssetManager>.Instance.Load<TextAsset>(key);
                // A null asset leaves Text as string.Empty instead of throwing.
                if (xmlTextAsset != null)
                {
                    Text = xmlTextAsset.text;
                }
            }
            else
            {
                // The string switch is an exact, case-sensitive match on the key. Each case builds
                // a fresh Buildin object per call and copies out its text, so nothing is cached
                // between calls.
                switch (key)
                {
                    case "levelResCacheData":
                        {
                            Text = (new BuildinlevelResCacheData()).levelResCacheData;
                            break;
                        }
                    case "SkillActionData":
                        {
                            Text = (new BuildinSkillActionData()).SkillActionData;
                            break;
                        }
                    case "SkillRangeData":
                        {
                            Text = (new BuildinSkillRangeData()).SkillRangeData;
                            break;
                        }
                    case "SkillData":
                        {
                            Text = (new BuildinSkillData()).SkillData;
                            break;
                        }
                    case "BlockSkillData":
                        {
                            Text = (new BuildinBlockSkillData()).BlockSkillData;
                            break;
                        }
                    case "BattleBuffData":
                        {
                            Text = (new BuildinBattleBuffData()).BattleBuffData;
                            break;
                        }
                    case "ParticleData":
                        {
                            Text = (new BuildinParticleData()).ParticleData;
                            break;
                        }
                    case "CharModelData":
                        {
                            Text = (new BuildinCharModelData()).CharModelData;
                            break;
                        }
                    case "CharacterData":
                        {
                            Text = (new BuildinCharacterData()).CharacterData;
                            break;
                        }
                    case "MoveData":
                        {
                            Text = (new BuildinMoveData()).MoveData;
                            break;
                        }
                    case "GroupEquipData":
                        {
                            Text = (new BuildinGroupEquipData()).GroupEquipData;
                            break;
                        }
                    case "MatesEquipData":
                        {
                            Text = (new BuildinMatesEquipData()).MatesEquipData;
                            break;
                        }
                    case "ItemData":
                        {
                            Text = (new BuildinItemData()).ItemData;
                            break;
                        }
                    case "CharRewardData":
                        {
                            Text = (new BuildinCharRewardData()).CharRewardData;
                            break;
                        }
                    case "EliminateData":
                        {
                            Text = (new BuildinEliminateData()).EliminateData;
                            break;
                        }
                    case "ExplodeData":
                        {
                            Text = (new BuildinExplodeData()).ExplodeData;
                            break;
                        }
                    case "MatchData":
                        {
                            Text = (new BuildinMatchData()).MatchData;
                            break;
                        }
                    case "TurnData":
                        {
                            Text = (new BuildinTurnData()).TurnData;
                            break;
                        }
                    case "AutoMoveData":
                        {
                            Text = (new BuildinAutoMoveData()).AutoMoveData;
                            break;
                        }
                    case "BlockTriggerData":
                        {
                            Text = (new BuildinBlockTriggerData()).BlockTriggerData;
                            break;
                        }
                    case "BlockTargetData":
                        {
                            Text = (new BuildinBlockTargetData()).BlockTargetData;
                            break;
                        }
                    case "BlockEffectData":
                        {
                            Text = (new BuildinBlockEffectData()).BlockEffectData;
                            break;
                        }
                    case "BlockExtraData":
                        {
                            Text = (new BuildinBlockExtraData()).BlockExtraData;
                            break;
                        }
                    case "BlockObstacleData":
                        {
                            Text = (new BuildinBlockObstacleData()).BlockObstacleData;
                            break;
                        }
                    case "BlockInstanceData":
                        {
                            Text = (new BuildinBlockInstanceData()).BlockInstanceData;
                            break;
                        }
                    case "BlockCacheData":
                        {
                            Text = (new BuildinBlockCacheData()).BlockCacheData;
                            break;
                        }
                    case "BlockBuffData":
                        {
                            Text = (new BuildinBlockBuffData()).BlockBuffData;
                            break;
                        }
                    case "BattleSpeObjectData":
                        {
                            Text = (new BuildinBattleSpeObjectData()).BattleSpeObjectData;
                            break;
                        }
                    case "LevelPanData":
                        {
                            Text = (new BuildinLevelPanData()).LevelPanData;
                            break;
                        }
                    case "WantedData":
                        {
                            Text = (new BuildinWantedData()).WantedData;
                            break;
                        }
                    case "WeekBattleData":
                        {
                            Text = (new BuildinWeekBattleData()).WeekBattleData;
                            break;
                        }
                    case "LevelData":
                        {
                            Text = (new BuildinLevelData()).LevelData;
                            break;
                        }
                    case "PanBlockData":
                        {
                            Text = (new BuildinPanBlockData()).PanBlockData;
                            break;
                        }
                    case "TransporterData":
                        {
                            Text = (new BuildinTransporterData()).TransporterData;
                            break;
                        }
                    case "TutorialData":
                        {
                            Text = (new BuildinTutorialData()).TutorialData;
                            break;
                        }
                    // Reached from the main loop and from PreInitStringData whenever StringData's
                    // save folder is buildinconfig.
                    case "StringData":
                        {
                            Text = (new BuildinStringData()).StringData;
                            break;
                        }
                    case "AvatarItemData":
                        {
                            Text = (new BuildinAvatarItemData()).AvatarItemData;
                            break;
                        }
                    case "BlockSpecialData":
                        {
                            Text = (new BuildinBlockSpecialData()).BlockSpecialData;
                            break;
                        }
                    case "HeroLvUpData":
                        {
                            Text = (new BuildinHeroLvUpData()).HeroLvUpData;
                            break;
                        }
                    case "LvUpRewardData":
                        {
                            Text = (new BuildinLvUpRewardData()).LvUpRewardData;
                            break;
                        }
                    case "LotteryDrawData":
                        {
                            Text = (new BuildinLotteryDrawData()).LotteryDrawData;
                            break;
                        }
                    case "SpeLotteryData":
                        {
                            Text = (new BuildinSpeLotteryData()).SpeLotteryData;
                            break;
                        }
                    case "DivinationData":
                        {
                            Text = (new BuildinDivinationData()).DivinationData;
                            break;
                        }
                    case "FirCallOneData":
                        {
                            Text = (new BuildinFirCallOneData()).FirCallOneData;
                            break;
                        }
                    case "FirCallTenData":
                        {
                            Text = (new BuildinFirCallTenData()).FirCallTenData;
                            break;
                        }
                    case "ActLotteryData":
                        {
                            Text = (new BuildinActLotteryData()).ActLotteryData;
                            break;
                        }
                    case "ActSpeLotteryData":
                        {
                            Text = (new BuildinActSpeLotteryData()).ActSpeLotteryData;
                            break;
                        }
                    case "StoreCashData":
                        {
                            Text = (new BuildinStoreCashData()).StoreCashData;
                            break;
                        }
                    case "StoreGiftBoxData":
                        {
                            Text = (new BuildinStoreGiftBoxData()).StoreGiftBoxData;
                            break;
                        }
                    case "StoreItemData":
                        {
                            Text = (new BuildinStoreItemData()).StoreItemData;
                            break;
                        }
                    case "StoreCoinData":
                        {
                            Text = (new BuildinStoreCoinData()).StoreCoinData;
                            break;
                        }
                    case "DialogData":
                        {
                            Text = (new BuildinDialogData()).DialogData;
                            break;
                        }
                    case "HighLevelRewardData":
                        {
                            Text = (new BuildinHighLevelRewardData()).HighLevelRewardData;
                            break;
                        }
                    case "StarQuestData":
                        {
                            Text = (new BuildinStarQuestData()).StarQuestData;
                            break;
                        }
                    case "LevelSceneData":
                        {
                            Text = (new BuildinLevelSceneData()).LevelSceneData;
                            break;
                        }
                    case "ActiveData":
                        {
                            Text = (new BuildinActiveData()).ActiveData;
                            break;
                        }
                    case "SignData":
                        {
                            Text = (new BuildinSignData()).SignData;
                            break;
                        }
                    case "TotalSignData":
                        {
                            Text = (new BuildinTotalSignData()).TotalSignData;
                            break;
                        }
                    case "GameConfigData":
                        {
                            Text = (new BuildinGameConfigData()).GameConfigData;
                            break;
                        }
                    case "EnergyLvData":
                        {
                            Text = (new BuildinEnergyLvData()).EnergyLvData;
                            break;
                        }
                    case "UnLockLevelData":
                        {
                            Text = (new BuildinUnLockLevelData()).UnLockLevelData;
                            break;
                        }
                    case "UnLockFuncData":
                        {
                            Text = (new BuildinUnLockFuncData()).UnLockFuncData;
                            break;
                        }
                    case "TutorialPlotData":
                        {
                            Text = (new BuildinTutorialPlotData()).TutorialPlotData;
                            break;
                        }
                    case "SensitiveWordsData":
                        {
                            Text = (new BuildinSensitiveWordsData()).SensitiveWordsData;
                            break;
                        }
                    case "WorldTreeUnLockData":
                        {
                            Text = (new BuildinWorldTreeUnLockData()).WorldTreeUnLockData;
                            break;
                        }
                    case "MingFruitData":
                        {
                            Text = (new BuildinMingFruitData()).MingFruitData;
                            break;
                        }
                    case "SevenDayRewardData":
                        {
                            Text = (new BuildinSevenDayRewardData()).SevenDayRewardData;
                            break;
                        }
                    case "DailyTaskData":
                        { 
                            Text = (new BuildinDailyTaskData()).DailyTaskData;
                            break;
                        }
                    case "CodeRewardData":
                        {
                            Text = (new BuildinCodeRewardData()).CodeRewardData;
                            break;
                        }
                    case "UIAnimationData":
                        {
                            Text = (new BuildinUIAnimationData()).UIAnimationData;
                            break;
                        }
                    case "IAPData":
                        {
                            Text = (new BuildinIAPData()).IAPData;
                            break;
                        }
                    case "PRIDETOChannelData":
                        {
                            Text = (new BuildinPRIDETOChannelData()).PRIDETOChannelData;
                            break;
                        }
                    case "TipTextData":
                        {
                            Text = (new BuildinTipTextData()).TipTextData;
                            break;
                        }
                    case "TipImageData":
                        {
                            Text = (new BuildinTipImageData()).TipImageData;
                            break;
                        }
                    case "MapLandData":
                        {
                            Text = (new BuildinMapLandData()).MapLandData;
                            break;
                        }
                    case "SlotData":
                        {
                            Text = (new BuildinSlotData()).SlotData;
                            break;
                        }
                    case "AdData":
                        {
                            Text = (new BuildinAdData()).AdData;
                            break;
                        }

                    case "SpeLoginRewardData":
                        {
                            Text = (new BuildinSpeLoginRewardData()).SpeLoginRewardData;
                            break;
                        }
                }
            }

            // Callers test the result with string.IsNullOrEmpty, so null and empty text are both
            // treated as a missing table.
            return Text;
        }
        #endregion
        /// <summary>
        /// Returns the id with its last four decimal digits removed, or 0 when the id is written
        /// with fewer than five characters. Example: 123456 becomes "123456", Substring(0, 2) gives
        /// "12", result 12; 10001 gives 1; 9999 gives 0. For non-negative ids this equals id /
        /// 10000.
        /// </summary>
        public int GetHead(int id)
        {
            int nRes = 0;
            string sId = id.ToString();
            // Length counts the minus sign of a negative id, so -1234 passes this check and leaves
            // just "-" to parse.
            if (sId.Length >= 5)
            {
                try
                {
                    nRes = int.Parse(sId.Substring(0, sId.Length - 4));
                }
                catch (Exception e)
                {
                    // A parse failure, such as the bare "-" from id -1234, is logged and the
                    // method falls through to return 0.
                    GameDebug.LogError(e.Message);
                }
            }

            return nRes;


        }
    }
}
