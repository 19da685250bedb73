/*
 * Keeps the player's save data as one IUserData object per UserDataType, stores each in its own
 * encrypted file under the persistent data path, and syncs the whole set with a server. Init
 * builds the objects, subscribes to HTTP callbacks and calls Load. Load reads every main file and
 * falls back to a BACKUP-prefixed copy. If any type can be read from neither, all data is reset to
 * defaults and loaded again. Saves of single objects go through WriterToFile, which serialises one
 * object to JSON and hands it to EncryptAndSave. Upload, fetch and try-sync commands go out
 * through NetworkManager, and their replies come back to HandleHttpCB, which drives the sync
 * panel, login completion and game start.
 */
using UnityEngine;
using PelviRio;
using System;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using SimpleJson;
using Garvibex.UI;

namespace Garvibex
{
    /// <summary>
    /// Singleton: all save, backup and server sync of player data passes through this one instance
    /// and its m_datas map.
    /// </summary>
    public class UserDataManager : Singleton<UserDataManager>
    {
        /// <summary>
        /// Set to true only at the very end of Init, after Load has returned (including any
        /// reset-and-reload pass), so InitOk tells callers when the save data is usable.
        /// </summary>
        private bool m_InitOk = false;

        /// <summary>
        /// Holds one live data object per UserDataType, filled by Init, with keys compared through
        /// UserDataTypeCompare. The typed properties below index it directly, so they throw
        /// KeyNotFoundException if used before Init.
        /// </summary>
        private Dictionary<UserDataType, IUserData> m_datas = new Dictionary<UserDataType, IUserData>(new UserDataTypeCompare());

        /// <summary>
        /// Filled in Init with each enum's name as the key.
        /// </summary>
        Dictionary<string, UserDataType> m_types = new Dictionary<string, UserDataType>();

        /// <summary>
        /// Written in front of every backup file's ciphertext. ReadFromBackUp strips exactly this
        /// many characters before decrypting, so changing its length makes existing backups decrypt
        /// the wrong text.
        /// </summary>
        private readonly ObscuredString BACKUPKEY = "DAC0YOCH";

        //加密KEY
        private static readonly ObscuredString ENCRPTYKEY = "!11iL-0ooO0";

        public UserLevelData UserLevelData
        {
            // Each accessor casts the stored entry and relies on Init having added that exact
            // concrete class under the key.
            get { return (UserLevelData)m_datas[UserDataType.LevelData]; }
        }

        public UserCurrencyData UserCurrencyData
        {
            get { return (UserCurrencyData)m_datas[UserDataType.CurrencyData]; }
        }



        public UserCharacterData UserCharacterData
        {
            get { return (UserCharacterData)m_datas[UserDataType.CharacterData]; }
        }

        public UserPackageData UserPackageData
        {
            get { return (UserPackageData)m_datas[UserDataType.PackageData]; }
        }

        public UserNoticeBoxData UserNoticeBoxData
        {
            get { return (UserNoticeBoxData)m_datas[UserDataType.NoticeBoxData]; }
        }

        public UserInfoData UserInfoData
        {
            get { return (UserInfoData)m_datas[UserDataType.InfoData]; }
        }

        public bool IsPlayerFirstInGame
        {
            get
            {
                // True only when info data reports a first run and CurrentLevelIndex is still 0. A
                // player at index 0 whose IsFirstInGame is false counts as returning.
                return UserInfoData.IsFirstInGame() && UserLevelData.CurrentLevelIndex == 0;
            }
        }

        private string SAVEPATH
        {
            // The trailing slash lets callers append names directly, giving paths such as
            // "<persistent>/LevelData" or "<persistent>/BACKUPLevelData".
            get { return AssetManager.Instance.PersistentDataPath + "/"; }
        }

        public bool InitOk
        {
            get
            {
                return m_InitOk;
            }
        }

        public void Init()
        {
            // Both maps are cleared first so that Init can run again without Add throwing on
            // duplicate keys.
            m_datas.Clear();
            m_types.Clear();
            //--
            m_types.Add(UserDataType.InfoData.ToString(), UserDataType.InfoData);
            m_types.Add(UserDataType.LevelData.ToString(), UserDataType.LevelData);
            m_types.Add(UserDataType.CurrencyData.ToString(), UserDataType.LevelData);
            m_types.Add(UserDataType.CharacterData.ToString(), UserDataType.CharacterData);
            m_types.Add(UserDataType.PackageData.ToString(), UserDataType.PackageData);
            m_types.Add(UserDataType.NoticeBoxData.ToString(), UserDataType.NoticeBoxData);

            // Each concrete class is stored under its own key, and the typed properties cast
            // m_datas entries back to these exact classes.
            m_datas.Add(UserDataType.InfoData, new UserInfoData());
            m_datas.Add(UserDataType.LevelData, new UserLevelData());
            m_datas.Add(UserDataType.CurrencyData, new UserCurrencyData());
            m_datas.Add(UserDataType.CharacterData, new UserCharacterData());
            m_datas.Add(UserDataType.PackageData, new UserPackageData());
            m_datas.Add(UserDataType.NoticeBoxData, new UserNoticeBoxData());
            // Subscription happens before Load, and m_InitOk is only set after Load returns, so
            // InitOk stays false while files are read.
            RegistEvent();
            Load();
            m_InitOk = true;
        }

        //存储时间事件
        private void SaveTime()
        {
            // UserInfoData indexes m_datas, so before Init this line throws instead of reaching
            // the else branch. The check only catches a stored null.
            if (UserInfoData != null)
            {
                GameDebug.Log("save time");
                // Records the moment of saving, paired with the energy timer's elapsed seconds
                // below. Only the InfoData file is rewritten.
                UserInfoData.OnEnergyReplyTime = TimeManager.Instance.GetTimeNowStamp();
                //存储的是相应时间已经流逝的秒数
                UserInfoData.OnEnergyLastReplySec = (int)EnergyManager.Instance.LastTimer;
                WriterToFile(UserDataType.InfoData);

                GameDebug.Log("save time replysec:" + UserInfoData.OnEnergyLastReplySec);
            }
            else
            {
                GameDebug.LogError("save time fail!!!");
            }
        }

        /// <summary>
        /// 启动游戏读取存档
        /// </summary>
        private void Load()
        {
            // Stays true only if every data type is read from its main file or from its backup.
            bool successLoad = true;

            //读取UserInfoData
            ObscuredString data = DecryptAndLoad(UserDataType.InfoData);
            // An empty result means the main file was missing (DecryptAndLoad then returns an
            // empty string) or decrypted to nothing. In that case the BACKUP copy is tried.
            if (!string.IsNullOrEmpty(data))
            {
                // The `as` cast yields null if the JSON is not an object, and that null is passed
                // on to ReadFromFile unchanged.
                JsonObject jsonObj = SimpleJson.SimpleJson.DeserializeObject((string)data) as JsonObject;
                m_datas[UserDataType.InfoData].ReadFromFile(jsonObj);
                //上次保存的时间
                TimeManager.Instance.InitLocalTime();
            }
            else
            {
                data = ReadFromBackUp(UserDataType.InfoData);
                if (!string.IsNullOrEmpty(data))
                {
                    JsonObject jsonObj = SimpleJson.SimpleJson.DeserializeObject((string)data) as JsonObject;
                    m_datas[UserDataType.InfoData].ReadFromFile(jsonObj);
                    //上次保存的时间
                    TimeManager.Instance.InitLocalTime();
                }
                else
                {
                    // Without readable InfoData the other files are not read at all, and the whole
                    // set is reset below.
                    successLoad = false;
                }
            }
            //读取角色数据与等级数据
            if (successLoad)
            {
                // InfoData is skipped because it was read above. The remaining types are read in
                // dictionary order, main file first, then backup.
                foreach (KeyValuePair<UserDataType, IUserData> de in m_datas)
                {
                    if (de.Key == UserDataType.InfoData)
                    {
                        continue;
                    }
                    ObscuredString datastring = DecryptAndLoad(de.Key);
                    if (!string.IsNullOrEmpty(datastring))
                    {
                        JsonObject jsonObj = SimpleJson.SimpleJson.DeserializeObject((string)datastring) as JsonObject;
                        de.Value.ReadFromFile(jsonObj);
                    }
                    else
                    {
                        datastring = ReadFromBackUp(de.Key);
                        if (!string.IsNullOrEmpty(datastring))
                        {
                            JsonObject jsonObj = SimpleJson.SimpleJson.DeserializeObject((string)datastring) as JsonObject;
                            de.Value.ReadFromFile(jsonObj);
                        }
                        else
                        {
                            successLoad = false;
                            // One unreadable type ends the loop, and the objects already read in
                            // this pass are discarded by the reset below.
                            break;
                        }
                    }
                }
            }

            //原始数据被修改了，全部清空并重新读取
            if (!successLoad)
            {
                // ClearAllData writes defaults for every type to the main files, so the recursive
                // Load reads those fresh files. If they still cannot be read, Load recurses again.
                ClearAllData();
                Load();
            }
        }

        public void ClearAllData()
        {
            GameDebug.Log("Clear All Data!");
            // For each type the object is cleared, given defaults, then saved, so the main file
            // matches the reset object. Backup files are left untouched.
            foreach (KeyValuePair<UserDataType, IUserData> de in m_datas)
            {
                //USERDATA 自身移除数据
                de.Value.ClearData();
                //恢复
                de.Value.SetDefaultValue();
                //写入数据
                WriterToFile(de.Key);
            }
            // Fired once, after every type has been reset, so currency displays show the default
            // values.
            EventSystem.Instance.FireRefreshUserCurrencyEvent(this, null);

            GameUIManager.Instance.RefreshAllNewMask();
        }

        private void WriteAllToFile()
        {
            //时间一定先保存
            WriterToFile(UserDataType.InfoData);
            //时间初始化为本地时间
            TimeManager.Instance.InitLocalTime();
            //保存其他数据
            foreach (KeyValuePair<UserDataType, IUserData> de in m_datas)
            {
                // InfoData is skipped here because it was written before the local time was
                // re-initialised above.
                if (de.Key != UserDataType.InfoData)
                {
                    WriterToFile(de.Key);
                }
            }

        }

        /// <summary>
        /// 数据写入存档
        /// </summary>
        /// <param name="type"></param>
        public void WriterToFile(UserDataType type)
        {
            // Each save builds a fresh JsonObject and lets the data object fill it. The type's
            // file is always replaced as a whole, never patched.
            JsonObject json = new JsonObject();
            m_datas[type].WriteToFile(json);

            // The enum name becomes the file name, which is the path DecryptAndLoad reads.
            EncryptAndSave(type.ToString(), json);
        }

        /// <summary>
        /// 解密并读取存档，替换Load代码，读取存档后解密
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private ObscuredString DecryptAndLoad(UserDataType type)
        {
            // Uses the same naming as EncryptAndSave, so each type round-trips through a single
            // file.
            string path = SAVEPATH + type.ToString();

            // Returned as-is when the file is missing, and Load treats that as a failed read.
            ObscuredString data = string.Empty;

            FileInfo fi = new FileInfo(path);

            if (fi.Exists)
            {
                //采用using结构,相当于try(exception){}
                using (StreamReader sr = new StreamReader(path))
                {
                    ObscuredString str = sr.ReadToEnd();
                    // The whole file text, including the line terminator that WriteLine added, is
                    // decrypted with the shared key.
                    data = Encrypt.DecryptString(str, ENCRPTYKEY);
                }

            }
            else
            {
                Debug.Log("not found the file " + path);
            }

            return data;

        }

        private ObscuredString ReadFromBackUp(UserDataType type)
        {
            // Backups sit beside the main files, with "BACKUP" put in front of the type name.
            string path = SAVEPATH + "BACKUP" + type.ToString();

            ObscuredString data = string.Empty;

            FileInfo fi = new FileInfo(path);

            if (fi.Exists)
            {
                //采用using结构,相当于try(exception){}
                using (StreamReader sr = new StreamReader(path))
                {
                    ObscuredString str = sr.ReadToEnd();
                    //过滤掉前面的无效部分
                    str = str.ToString().Substring(BACKUPKEY.ToString().Length);
                    data = Encrypt.DecryptString(str, ENCRPTYKEY);
                }

            }
            else
            {
                Debug.Log("not found the file " + path);
            }

            // Empty when the backup file is missing.
            return data;

        }

        /// <summary>
        /// 保存并加密
        /// </summary>
        /// <param name="key"></param>
        /// <param name="data"></param>
        private void EncryptAndSave(ObscuredString key, JsonObject data)
        {
            //用加密的key加密数据
            ObscuredString newdata = Encrypt.EncryptString(data.ToString(), ENCRPTYKEY);
            // key is the type name, so each call overwrites one type's file.
            string path = SAVEPATH + key;
            FileInfo fi = new FileInfo(path);
            if (fi.Exists)
            {
                // The old file is deleted and then recreated by CreateText, so its old contents
                // are gone before the new text is written. When a main file is missing, Load falls
                // back to the backup copy.
                fi.Delete();
            }

            //采用using结构,相当于try(exception){}
            using (StreamWriter sw = fi.CreateText())
            {
                // WriteLine appends a line terminator after the ciphertext.
                sw.WriteLine(newdata.ToString());
            }
        }

        /// <summary>
        /// Writes every type to its BACKUP file in one pass, using the same JSON and key as the
        /// main save plus the BACKUPKEY prefix. It is the only backup writer here, so backups hold
        /// the state at its last call.
        /// </summary>
        public void SaveBackUp()
        {
            //采用遍历表方式
            foreach (KeyValuePair<UserDataType, IUserData> de in m_datas)
            {
                JsonObject json = new JsonObject();
                // This is the same object as de.Value, and the serialisation matches WriterToFile.
                m_datas[de.Key].WriteToFile(json);

                string key = de.Key.ToString();
                ObscuredString newdata = Encrypt.EncryptString(json.ToString(), ENCRPTYKEY);
                //添加无效加密部分
                newdata = BACKUPKEY + (string)newdata;

                // Matches the path that ReadFromBackUp opens.
                string path = SAVEPATH + "BACKUP" + key;

                FileInfo fi = new FileInfo(path);
                if (fi.Exists)
                {
                    fi.Delete();
                }

                //采用using结构,相当于try(exception){}
                using (StreamWriter sw = fi.CreateText())
                {
                    sw.WriteLine(newdata.ToString());
                }
            }
        }

        /// <summary>
        /// Applies defaults without calling ClearData first and saves each type. Unlike
        /// ClearAllData, it fires no refresh events.
        /// </summary>
        public void SaveDefaultValue()
        {
            foreach (KeyValuePair<UserDataType, IUserData> de in m_datas)
            {
                de.Value.SetDefaultValue();
                WriterToFile(de.Key);
            }
        }

        /// <summary>
        /// 上传数据
        /// </summary>
        public void UploadAll(bool needWifi,bool showresult, bool force = false)
        {
            // Only LAN reachability counts as Wi-Fi, so a mobile-carrier connection leaves
            // haveWifi false. Because && binds tighter than ||, the test below reads force ||
            // (wifi rule && CurrentLevelIndex > 0). Example: with force false, needWifi true and
            // no LAN, nothing is sent; with force true, data is uploaded even at level index 0.
            bool haveWifi = Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;

            //info 和level不能分开presist，level中不是最新关卡索引时，info的索引基本是正确的，这是最近修改的也可能没问题
            if (force || (!needWifi || (needWifi && haveWifi)) && UserLevelData.CurrentLevelIndex > 0)
            {
                if (showresult)
                {
                    // The loading overlay appears only for visible uploads, and HandleHttpCB hides
                    // it only when the reply carries ShowResult 1.
                    GameUIManager.Instance.ScreenLoading(true, 15);
                }
                // Both branches build the same command and differ only in the ID: the linked
                // social ID when there is one, otherwise the guest social ID.
                if (UserInfoData.HadSocialUDID())
                {
                    UploadAllUserDataCmd cmd = new UploadAllUserDataCmd();
                    cmd.SocialUserID = UserInfoData.GetSocialUserID();
                    cmd.DeviceID = SystemInfo.deviceUniqueIdentifier;
                    // Each content field carries one type's plain JSON from GetJsonString, the
                    // same text that gets encrypted to disk.
                    cmd.CharacterContent = GetJsonString(UserDataType.CharacterData);
                    cmd.CurrencyContent = GetJsonString(UserDataType.CurrencyData);
                    cmd.InfoContent = GetJsonString(UserDataType.InfoData);
                    cmd.LevelContent = GetJsonString(UserDataType.LevelData);
                    cmd.NoticeContent = GetJsonString(UserDataType.NoticeBoxData);
                    cmd.PackageContent = GetJsonString(UserDataType.PackageData);
                    cmd.Progress = UserLevelData.Progress;
                    // Returned in the reply. HandleHttpCB acts on upload replies only when this is
                    // 1.
                    cmd.ShowResult = showresult ? 1 : 0;
                    NetworkManager.Instance.Send(cmd);
                }
                else
                {
                    UploadAllUserDataCmd cmd = new UploadAllUserDataCmd();
                    cmd.SocialUserID = UserInfoData.GetGuestSocialUserID();
                    cmd.DeviceID = SystemInfo.deviceUniqueIdentifier;
                    cmd.CharacterContent = GetJsonString(UserDataType.CharacterData);
                    cmd.CurrencyContent = GetJsonString(UserDataType.CurrencyData);
                    cmd.InfoContent = GetJsonString(UserDataType.InfoData);
                    cmd.LevelContent = GetJsonString(UserDataType.LevelData);
                    cmd.NoticeContent = GetJsonString(UserDataType.NoticeBoxData);
                    cmd.PackageContent = GetJsonString(UserDataType.PackageData);
                    cmd.Progress = UserLevelData.Progress;
                    cmd.ShowResult = showresult ? 1 : 0;
                    NetworkManager.Instance.Send(cmd);
                }
            }
        }

        /// <summary>
        /// 下载数据
        /// </summary>
        private void DownloadData()
        {
            // Uses the same ID choice as UploadAll: the linked social ID or the guest ID. The
            // reply is handled in the FetchUserDataCmd branch of HandleHttpCB.
            if (UserInfoData.HadSocialUDID())
            {
                GameUIManager.Instance.ScreenLoading(true, 15);
                FetchUserDataCmd cmd = new FetchUserDataCmd();
                cmd.SocialUserID = UserInfoData.GetSocialUserID();
                cmd.DeviceID = SystemInfo.deviceUniqueIdentifier;
                //强制下载
                cmd.Force = 1;
                NetworkManager.Instance.Send(cmd);
            }
            else
            {
                GameUIManager.Instance.ScreenLoading(true, 15);
                FetchUserDataCmd cmd = new FetchUserDataCmd();
                cmd.SocialUserID = UserInfoData.GetGuestSocialUserID();
                cmd.DeviceID = SystemInfo.deviceUniqueIdentifier;
                //强制下载
                cmd.Force = 1;
                NetworkManager.Instance.Send(cmd);
            }
        }

        /// <summary>
        /// 尝试去同步，如果服务器有数据，弹出窗口进行选择,主界面开头调用一次
        /// </summary>
        public void TrySyncData()
        {
            // Sends the local Progress so the server can choose a RespondCode. HandleHttpCB
            // handles 0 (show the choice panel), 1 (no server data), 2 (same progress) and 3
            // (download).
            if (UserInfoData.HadSocialUDID())
            {
                GameUIManager.Instance.ScreenLoading(true, 15);
                TrySyncUserDataCmd cmd = new TrySyncUserDataCmd();
                cmd.SocialUserID = UserInfoData.GetSocialUserID();
                cmd.DeviceID = SystemInfo.deviceUniqueIdentifier;
                cmd.Progress = UserLevelData.Progress;
                NetworkManager.Instance.Send(cmd);
            }
            else
            {
                GameUIManager.Instance.ScreenLoading(true, 15);
                TrySyncUserDataCmd cmd = new TrySyncUserDataCmd();
                cmd.SocialUserID = UserInfoData.GetGuestSocialUserID();
                cmd.DeviceID = SystemInfo.deviceUniqueIdentifier;
                cmd.Progress = UserLevelData.Progress;
                NetworkManager.Instance.Send(cmd);
            }


        }

        /// <summary>
        /// Dispatches on the reply's command type. Each request this class sends comes back here,
        /// and FetchSocialProgressCmd is passed on to PlatFormManager.
        /// </summary>
        void HandleHttpCB(object sender, HttpCallBackArg e)
        {
            if (e.message is TrySyncUserDataCmd)
            {
                TrySyncUserDataCmd recvTrySyncCmd = (TrySyncUserDataCmd)e.message;
                if (recvTrySyncCmd.code == CmdCode.RespondSuccess)
                {
                    // Code 0: the player chooses between server and local data in the sync panel,
                    // which shows the server's progress, coins and cash.
                    if (recvTrySyncCmd.RespondCode == 0)
                    {
                        //查看同步
                        GameUIManager.Instance.ScreenLoading(false, 0);
                        GameUIManager.Instance.OpenSyncSocialPanel(recvTrySyncCmd.ServerProgress,recvTrySyncCmd.ServerCoin,recvTrySyncCmd.ServerCash);
                    }
                    else if (recvTrySyncCmd.RespondCode == 1)
                    {
                        //没有任何数据，进行社交登陆
                        GameUIManager.Instance.ScreenLoading(false, 0);
                        // Code 1: the server has nothing, so login completes without any change to
                        // the data.
                        LoginEnd();
                    }
                    else if (recvTrySyncCmd.RespondCode == 2)
                    {
                        //进度一样，悄默声息的继续登陆
                        GameUIManager.Instance.ScreenLoading(false, 0);
                        // Code 2: progress matches, so local data is pushed silently (needWifi
                        // false, showresult false; still skipped at level index 0) and login
                        // continues.
                        UploadAll(false,false);
                        LoginEnd();
                    }
                    else if (recvTrySyncCmd.RespondCode == 3)
                    {
                        //设备下载
                        DownloadData();
                    }
                }
                else
                {
                    // On a failed request, only a guest login with no linked social account moves
                    // on. Otherwise the loading overlay shown by TrySyncData stays up.
                    if (!UserInfoData.HadSocialUDID() && PlatFormManager.Instance.IsInGuestLogin)
                    {
                        LoginEnd();
                    }
                }
            }
            else if (e.message is FetchUserDataCmd)
            {

                FetchUserDataCmd recvFetchCmd = (FetchUserDataCmd)e.message;
                // The overlay is hidden for every fetch reply, whether it succeeded or not.
                GameUIManager.Instance.ScreenLoading(false, 0);
                if (recvFetchCmd.code == CmdCode.RespondSuccess)
                {
                    if (recvFetchCmd.RespondCode == 0)
                    {
                        // Code 0 reopens the choice panel with the server's values.
                        GameUIManager.Instance.OpenSyncSocialPanel(recvFetchCmd.ServerProgress,recvFetchCmd.ServerCoin,recvFetchCmd.ServerCash);
                    }
                    else if (recvFetchCmd.RespondCode == 1)
                    {

                        string success = GameUtility.GetString(StringType.Download, StringType.Success);
                        GameUIManager.Instance.ShowMessage(success);

                        //下载成功，将下载的数据设置为硬盘数据 
                        ResetData(UserDataType.InfoData, recvFetchCmd.InfoContent);
                        // Each type's server JSON replaces the in-memory object and is written to
                        // its main file. An empty string clears that type instead (see ResetData).
                        ResetData(UserDataType.CharacterData, recvFetchCmd.CharacterContent);
                        ResetData(UserDataType.CurrencyData, recvFetchCmd.CurrencyContent);
                        ResetData(UserDataType.LevelData, recvFetchCmd.LevelContent);
                        ResetData(UserDataType.NoticeBoxData, recvFetchCmd.NoticeContent);
                        ResetData(UserDataType.PackageData, recvFetchCmd.PackageContent);

                        EnergyManager.Instance.Init();
                        AudioManager.Instance.ResetBackgroundMusic();

                        //第一次下载数据需要直接进入游戏，一般不会是第一次
                        //已经在游戏
                        if (LevelManager.Instance.CurrentLevel != Level.Invalid)
                        {
                            // Already inside a level: the Main level is reloaded with the new
                            // data, and login is finished only for a linked social account.
                            LevelManager.Instance.LoadLevel(Level.Main);
                            if (UserInfoData.HadSocialUDID())
                            {
                                LoginEnd();
                            }
                        }
                        else
                        {
                            // Not in any level yet: the panel closes and login finishes, then
                            // TryStartGame picks the first scene.
                            GameUIManager.Instance.CloseSyncSocialPanel();
                            GameUIManager.Instance.RefreshAllNewMask();
                            LoginEnd();
                            TryStartGame();
                        }
                    }
                    else if (recvFetchCmd.RespondCode == 2)
                    {
                        //读取数据异常(库里有，本地没有，服务器没有数据,清空本地数据)
                        if (UserInfoData.HadSocialUDID())
                        {
                            // Code 2, the server has no data: for a linked account, the social
                            // type and ID are captured before ClearAllData so they can be put back
                            // on the reset data.
                            SocialType type = UserInfoData.Socialtype;
                            string udid = UserInfoData.SocialUDID;

                            string locatUDID = string.Empty;
                            string locatName = string.Empty;
                            //保险起见保存一下随机名字和UDID
                            if (IsPlayerFirstInGame)
                            {
                                // IsPlayerFirstInGame is checked before the reset, so for a
                                // first-run player the generated UDID and name are carried over
                                // too.
                                locatUDID = UserInfoData.UDID;
                                locatName = UserInfoData.Name;
                            }

                            ClearAllData();

                            UserInfoData.Socialtype = type;
                            UserInfoData.SocialUDID = udid;

                            // An empty locatUDID leaves the UDID and name that ClearAllData
                            // produced.
                            if (!string.IsNullOrEmpty(locatUDID))
                            {
                                UserInfoData.UDID = locatUDID;
                                UserInfoData.Name = locatName;
                                GameDebug.Log("Set UDID When change Acc:" + locatUDID + "name:" + locatName);
                            }
                        }

                        GameUIManager.Instance.CloseSyncSocialPanel();

                        GameUIManager.Instance.RefreshAllNewMask();

                        LoginEnd();
                        TryStartGame();
                        //被设置成服务器新账号
                    }
                }
                else
                {
                    // On network failure the message is shown, and only a guest login with no
                    // social account gets past the panel.
                    string offlineinfo = GameUtility.GetString(StringType.Download, StringType.NetLinkFail);
                    GameUIManager.Instance.ShowMessage(offlineinfo);
                    if (!UserInfoData.HadSocialUDID() && PlatFormManager.Instance.IsInGuestLogin)
                    {
                        GameUIManager.Instance.CloseSyncSocialPanel();
                        GameUIManager.Instance.RefreshAllNewMask();
                        LoginEnd();
                    }
                }
            }
            else if (e.message is UploadAllUserDataCmd)
            {
                UploadAllUserDataCmd recvUploadCmd = (UploadAllUserDataCmd)e.message;
                // Replies to silent uploads (ShowResult 0) are ignored entirely, including
                // failures.
                if (recvUploadCmd.ShowResult == 1)
                {
                    GameUIManager.Instance.ScreenLoading(false, 0);
                    if (recvUploadCmd.code == CmdCode.RespondSuccess)
                    {
                        string success = GameUtility.GetString(StringType.Upload, StringType.Success);
                        GameUIManager.Instance.ShowMessage(success);
                        GameUIManager.Instance.CloseSyncSocialPanel();
                        // A successful visible upload ends the sync flow: the panel closes, login
                        // finishes and a game start is attempted.
                        LoginEnd();
                        TryStartGame();
                    }
                    else
                    {
                        string offlineinfo = GameUtility.GetString(StringType.Upload, StringType.NetLinkFail);
                        GameUIManager.Instance.ShowMessage(offlineinfo);
                    }
                }

            }
            else if (e.message is FetchSocialProgressCmd)
            {
                FetchSocialProgressCmd recvFetchSocialCmd = (FetchSocialProgressCmd)e.message;
                PlatFormManager.Instance.FetchSocialProgressCallBack(recvFetchSocialCmd);
            }
        }

        //强制把本地数据同步到服务器
        public void SyncLocalToWeb()
        {
            //如果账号不为空则直接进行数据的上传覆盖并进入游戏
            UploadAll(false, true, true);
        }

        /// <summary>
        /// Takes the same download path as the RespondCode 3 reply.
        /// </summary>
        public void SyncWebToLocal()
        {
            //强制从服务器下载数据
            DownloadData();
        }

        public void LoginEnd()
        {
            // With a linked social account the platform finishes the login. A guest instead gets
            // the loading overlay, the guest follow-up steps and a forced start, because
            // TryStartGame otherwise requires a social ID.
            if (UserInfoData.HadSocialUDID())
            {
                PlatFormManager.Instance.LoginEnd();
            }
            else
            {
                GameUIManager.Instance.ScreenLoading(true,1);
                PlatFormManager.Instance.DoSomethingAfterGuestLogin();
                TryStartGame(true);
            }
        }

        private void TryStartGame(bool force = false)
        {
            // Starts only for a social account or when forced, and only while CurrentLevel is
            // Invalid, so a call made inside a level does nothing.
            if (UserInfoData.HadSocialUDID() || force)
            {
                if (LevelManager.Instance.CurrentLevel == Level.Invalid)
                {
                    AudioManager.Instance.Play(AudioType.Audio_GameStart);

                    // Null when the demo level data is missing, in which case even a first-time
                    // player goes straight to World.
                    LevelData demolevel = LevelDataManager.Instance.GetData(GameUtility.DemoLevelID);
                    //需要首次播放动画的情况下
                    if (IsPlayerFirstInGame && demolevel != null)
                    {
                        //设置悬停位置为演示关
                        GameManager.Instance.CurrentLevel = GameUtility.DemoLevelID;
                        // A first-time player with a demo level has the current level set to the
                        // demo ID before the Movie scene loads.
                        LevelManager.Instance.LoadLevel(Level.Movie);
                    }
                    else
                    {
                        LevelManager.Instance.LoadLevel(Level.World);
                    }
                }
            }
        }

        private void ResetData(UserDataType type, string content)
        {
            // Trim throws on null content. Whitespace-only content counts as empty.
            content = content.Trim();
            if (!string.IsNullOrEmpty(content))
            {
                // Non-empty content is read into the existing object, which is saved at once.
                JsonObject json = SimpleJson.SimpleJson.DeserializeObject(content) as JsonObject;
                IUserData data = m_datas[type];
                data.ReadFromFile(json);
                WriterToFile(type);
            }
            else
            {
                // Empty content: the object is cleared, saved, then read back from the file just
                // written, so memory matches what the decrypted file yields.
                m_datas[type].ClearData();
                WriterToFile(type);
                ObscuredString data = DecryptAndLoad(type);
                if (!string.IsNullOrEmpty(data))
                {
                    JsonObject jsonObj = SimpleJson.SimpleJson.DeserializeObject((string)data) as JsonObject;
                    m_datas[type].ReadFromFile(jsonObj);
                }
            }
        }

        /// <summary>
        /// Serialises the same way as WriterToFile but returns the plain JSON text, without
        /// encryption, for the upload commands.
        /// </summary>
        private string GetJsonString(UserDataType type)
        {
            JsonObject json = new JsonObject();
            m_datas[type].WriteToFile(json);
            string content = json.ToString();
            return content;
        }

        private string GetSyncUserDataDeviceDifString(int serverProgress)
        {
            // Format arguments are {0} for the server progress and {1} for the local progress.
            string message = string.Format(GameUtility.GetString(StringType.SyncUserDataDeviceDif), serverProgress, (UserLevelData.Progress));
            return message;
        }

        void OnDestroy()
        {
            // Removes HandleHttpCB from HttpCBHandler when the object is destroyed.
            base.OnDestroy();
            UnRegistEvent();
        }

        void RegistEvent()
        {
            // Removing first keeps a repeated Init from subscribing HandleHttpCB twice. Removing a
            // handler that is not attached does nothing.
            UnRegistEvent();
            EventSystem.Instance.HttpCBHandler += HandleHttpCB;
        }

        void UnRegistEvent()
        {
            // The null check lets teardown go on when EventSystem is already gone.
            if (EventSystem.Instance != null)
            {
                EventSystem.Instance.HttpCBHandler -= HandleHttpCB;
            }
        }



        /// <summary>
        /// 增加代币数量
        /// </summary>
        /// <param name="count"></param>
        /// <param name="savedata"></param>
        /// <param name="refreshshow"></param>
        public void AddCash(int count, bool savedata = true,bool refreshshow = true)
        {
            // count may be negative and is passed straight to currency data. No bounds are checked
            // here.
            UserCurrencyData.AddCash(count);
            // With savedata false the change stays in memory only, until a later CurrencyData
            // save.
            if (savedata)
            {
                WriterToFile(UserDataType.CurrencyData);
            }

            if (refreshshow)
            {
                EventSystem.Instance.FireRefreshUserCurrencyEvent(this, null);
            }
        }

        /// <summary>
        /// 增加金币数量
        /// </summary>
        /// <param name="count"></param>
        /// <param name="savedata"></param>
        /// <param name="refreshshow"></param>
        public void AddCoin(int count, bool savedata = true, bool refreshshow = true)
        {
            UserCurrencyData.AddCoin(count);

            // Spending is tallied: a count of -50 adds 50 to CostCoinCount. This counter lives in
            // InfoData, which is not saved here.
            if (count < 0)
            {
                UserInfoData.CostCoinCount -= count;
                GameUIManager.Instance.RefreshNewMask(NewMaskType.CharReward);
            }


            if (savedata)
            {
                WriterToFile(UserDataType.CurrencyData);
            }

            if (refreshshow)
            {
                EventSystem.Instance.FireRefreshUserCurrencyEvent(this, null);
            }
        }

        /// <summary>
        /// 增加体力
        /// </summary>
        /// <param name="count"></param>
        /// <param name="savedata"></param>
        /// <param name="refreshshow"></param>
        public void AddEnergy(int count, bool savedata = true, bool refreshshow = true)
        {
            UserCurrencyData.AddEnergy(count);

            if (count < 0)
            {
                // Same bookkeeping as AddCoin: a negative count raises CostEnergyCount by its
                // absolute value.
                UserInfoData.CostEnergyCount -= count;
                GameUIManager.Instance.RefreshNewMask(NewMaskType.CharReward);
            }

            if (savedata)
            {
                WriterToFile(UserDataType.CurrencyData);
            }

            if (refreshshow)
            {
                EventSystem.Instance.FireRefreshUserCurrencyEvent(this, null);
            }
            // Always runs, even with savedata false, so every energy change rewrites InfoData with
            // the current time and timer.
            SaveTime();
        }

        /// <summary>
        /// 增加占卜币
        /// </summary>
        /// <param name="count"></param>
        /// <param name="savedata"></param>
        /// <param name="refreshshow"></param>
        public void AddDivCash(int count, bool savedata = true, bool refreshshow = true)
        {
            UserCurrencyData.AddDivCash(count);
            if (savedata)
            {
                WriterToFile(UserDataType.CurrencyData);
            }

            if (refreshshow)
            {
                // Divination cash has its own refresh event rather than the general currency one.
                EventSystem.Instance.FireRefreshDiCashEvent(this, null);
            }
        }

        /// <summary>
        /// 增加钻石
        /// </summary>
        /// <param name="count"></param>
        /// <param name="savedata"></param>
        /// <param name="refreshshow"></param>
        public void AddDiamond(int count, bool savedata = true, bool refreshshow = true)
        {
            UserCurrencyData.AddDiamond(count);
            if (savedata)
            {
                WriterToFile(UserDataType.CurrencyData);
            }

            if (refreshshow)
            {
                EventSystem.Instance.FireRefreshDiamondEvent(this, null);
            }
        }

        /// <summary>
        /// 增加物品
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="count"></param>
        public void AddItem(int itemId, int count = 1)
        {
            // Wraps the id and count into a UserItemData and goes through the single-item
            // overload, dropping its return value.
            AddItem(new UserItemData(itemId, count));
        }

        /// <summary>
        /// 增加物品
        /// </summary>
        /// <param name="datalist"></param>
        public void AddItem(List<UserItemData> datalist)
        {
            // Items are added one by one, each saving its own data, and any piece items returned
            // are discarded.
            for (int i = 0; i < datalist.Count; i++)
            {
                AddItem(datalist[i]);
            }
        }

        /// <summary>
        /// 增加物品
        /// </summary>
        /// <param name="data"></param>
        /// <returns>增加碎片的情况下返回碎片物品</returns>
        public UserItemData AddItem(UserItemData data)
        {
            // Non-null only when a duplicate character or an owned equipment or weapon is turned
            // into its piece item.
            UserItemData newItem = null;
            // Null data changes nothing and returns null.
            if (data != null)
            {
                // Dispatches on the item's configured type. The currency types reuse the Add*
                // methods with their default save and refresh.
                switch (data.Data.ItemType)
                {
                    case ItemType.Cash:
                        AddCash((int)data.Count);
                        break;
                    case ItemType.Coin:
                        AddCoin((int)data.Count);
                        break;
                    case ItemType.DivinationCash:
                        AddDivCash((int)data.Count);
                        break;
                    case ItemType.Energy:
                        AddEnergy((int)data.Count);
                        break;
                    case ItemType.Diamond:
                        //钻石不需要刷新narbar,废弃
                        AddDiamond((int)data.Count);
                        break;
                    case ItemType.Character:
                        // A first copy unlocks the character and refreshes the related masks. A
                        // duplicate is replaced by its piece item instead.
                        if (UserCharacterData.GetCharacterHad(data.Data.GetCharacterId()) == null)
                        {
                            UserCharacterData.AddCharacter(data.Data.GetCharacterId());
                            WriterToFile(UserDataType.CharacterData);
                            GameUIManager.Instance.RefreshNewMask(NewMaskType.CharStore);
                            if (GameUIManager.Instance.GetIsNewMask(NewMaskType.CompoundItem))
                            {
                                GameUIManager.Instance.RefreshNewMask(NewMaskType.CompoundItem);
                            }
                            GameUIManager.Instance.RefreshNewMask(NewMaskType.OnBattle);
                            GameUIManager.Instance.RefreshNewMask(NewMaskType.CharReward);
                        }
                        else
                        {
                            //添加碎片并刷新合成遮罩
                            newItem = ItemDataManager.Instance.GetItemToPiece((int)data.ItemId);
                            // The piece is stored with whatever count GetItemToPiece gave it.
                            // Unlike the equipment branch, this count is not multiplied by
                            // data.Count.
                            UserPackageData.AddItem(newItem);
                            WriterToFile(UserDataType.PackageData);
                        }
                        //为什么角色获得也需要刷新背包呢，因为碎片的数量可能发生变化
                        EventSystem.Instance.FireRefreshPackageItemEvent(this, null);
                        break;
                    case ItemType.Equipment:
                    case ItemType.Weapon:
                        // An already-owned item turns into pieces with the count multiplied: a
                        // piece item of count 5 with data.Count 3 gives 15. An unowned one is
                        // added and marked new. The package is saved either way.
                        if (UserPackageData.GetEquipCount((int)data.ItemId) > 0)
                        {
                            newItem = ItemDataManager.Instance.GetItemToPiece((int)data.ItemId);
                            if(newItem != null)
                            {
                                newItem.Count = (int)newItem.Count * (int)data.Count;
                                UserPackageData.AddItem(newItem);
                            }
                        }
                        else
                        {
                            UserPackageData.AddItem(data);
                            UserPackageData.AddNewEquip(data);
                        }
                        WriterToFile(UserDataType.PackageData);
                        //解锁武器，装备时的变化
                        if (GameUIManager.Instance.GetIsNewMask(NewMaskType.CompoundItem))
                        {
                            GameUIManager.Instance.RefreshNewMask(NewMaskType.CompoundItem);
                        }
                        EventSystem.Instance.FireRefreshPackageItemEvent(this, null);
                        break;
                    case ItemType.Piece:
                        UserPackageData.AddItem(data);
                        WriterToFile(UserDataType.PackageData);
                        GameUIManager.Instance.RefreshNewMask(NewMaskType.CompoundItem);
                        GameUIManager.Instance.RefreshNewMask(NewMaskType.CharStore);
                        EventSystem.Instance.FireRefreshPackageItemEvent(this, null);
                        break;
                    case ItemType.GiftBox:
                        // Gift boxes unpack recursively, each content count times the box count: 3
                        // coins per box and 2 boxes gives AddItem of 6 coins. Nested boxes recurse
                        // further, and this case returns null.
                        List<UserItemData> list = data.Data.GetGiftBoxHad();
                        for (int i = 0; i < list.Count; i++)
                        {
                            AddItem(new UserItemData((int)list[i].ItemId, (int)list[i].Count*(int)data.Count));
                        }
                        break;
                    case ItemType.BattleItem:
                        UserPackageData.AddItem(data);
                        WriterToFile(UserDataType.PackageData);
                        EventSystem.Instance.FireRefreshBattleItemEvent(this, null);
                        EventSystem.Instance.FireRefreshPackageItemEvent(this, null);
                        break;
                    default:
                        // Any other item type simply goes into the package and is saved.
                        UserPackageData.AddItem(data);
                        WriterToFile(UserDataType.PackageData);
                        EventSystem.Instance.FireRefreshPackageItemEvent(this, null);
                        break;
                }
            }
            return newItem;
        }
    }
}
