/*
 * Keeps one player's whole profile in memory and moves it between that memory, a set of encrypted
 * local save files (one per eFile value), ten rotating backup slots and a cloud string. Loading
 * starts at LoadUserProperty. The Version file is decrypted first. It fills hashDic with the SHA1
 * hash each other file must match, and it decides from the stored user and device IDs whether the
 * save belongs to this player. Each Load* method then parses one file's JSON into the public
 * fields, and empty input means defaults. Saving runs the other way through SaveAllData: the Save*
 * methods serialize the fields, setSaveData encrypts and hashes them, SaveVersion records the
 * hashes and writeSaveData writes the files. A failed load falls back to the newest complete
 * backup, then to an emergency dump and an error popup, and DataModifyByUpdate grants refunds to
 * saves from older versions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using MiniJSON;
using Encryption;
using UniRx;
using UniRx.Triggers;

// 유저 정보
public class UserProperty
{
    /// <summary>
    /// Key names of the Version file. UserID_v and DeviceID_v get the save's revision appended,
    /// e.g. UserID_v39 for 1.0.39. Every member from Lobby on must equal an eFile name, because
    /// SaveVersion looks each one up in hashDic by that name.
    /// </summary>
    private enum eVersion
    {
        UserID_v,
        DeviceID_v,
        SaveSystemVersion,

        Lobby,
        GroupInfo,
        Research,
        Time,
        Property,
        Send,
        Score,
        Option,
    }

    /// <summary>
    /// Keys of each zombie entry in the Lobby file's JSON list. LoadZombieData and SaveZombieData
    /// both go by these names, so renaming a member stops existing files from loading.
    /// </summary>
    private enum eZombie
    {
        Serial,
        ID,
        IsLock,
        IsDispatched,
    }

    private enum eTime
    {
        CoolTime,
        OverloadRemainTime,
        NewbieTimer,
        AutoCompositeTimer,
        AutoProductNewbieTimer,
        ShowdownClearTime,
        SavedTime,
        LastBackupedTime,
    }

    /// <summary>
    /// Property file keys; the Candy key holds the Gem value.
    /// </summary>
    private enum eProperty
    {
        ZombieLastSerial,
        Gold,
        Candy,
        EXP,
        StackedEXP,
        AccountLv,
        RemoveAD,
        Tutorial,

    }

    private enum eZomFirm
    {
        Level,
        Trait,
        TraitLock
    }

    /// <summary>
    /// Research file keys, used exactly as spelled (Achivement included) when reading and writing
    /// the JSON.
    /// </summary>
    private enum eResearch
    {
        Firm_Battle,
        Firm_Product,
        Firm_Invention,
        Date_Invention,
        Achivement,
        NewbieStackCount
    }

    private enum eDispatch
    {
        IsDispatched,
        FinishTime,
        LastFinishTime,
        Duration,
        GoldReward
    }

    private enum eScore
    {
        ZombieMakeCount,
        CompositeCount,
        Lib_Zom_Set,
        Lib_Zom_Lv,
        Lib_Mon_Kill,
        MonsterKillCount,

        MaxCleardStage,
        HighestBattleReward,
        QuestStates,
    }

    /// <summary>
    /// Option file keys. BackupSlot is the only one that LoadOptionData treats as optional.
    /// </summary>
    private enum eOption
    {
        PauseAutoProduct,
        PauseAutoComposite,
        BGM,
        SFX,
        EnergySave,
        PreventSleep,
        DidRating,
        PushNotice,

        BackupSlot,
    }

    /// <summary>
    /// Result of matching a loaded save against this device and account. LoadUserProperty loads the
    /// data for Player and Offline, starts a fresh profile for NewPlayer and NewGuest, asks the
    /// user for DiffPlayer and DiffGuest, and tries the backups for FileError. It sets LoadedBackup
    /// once a backup has loaded.
    /// </summary>
    public enum LoadType
    {
        Player,
        Offline,
        NewPlayer,
        NewGuest,
        DiffPlayer,
        DiffGuest,
        FileError,
        LoadedBackup,
    }

    /// <summary>
    /// One usable backup slot (0 to 9) with the time read from its BaseInfo.data;
    /// getLoadRecentBackup sorts these to try the newest first.
    /// </summary>
    private struct BackupSlotInfo
    {
        public int Slot;
        public DateTime BackupTime;
    }

    /// <summary>
    /// Reset to false by every getDecryptData call. When true, getDecryptData skips the hash check
    /// and LoadVersionData leaves hashDic unchanged.
    /// </summary>
    private static bool isOldType = false;

    /// <summary>
    /// For each file, the two strings handed to every encrypt and decrypt call for that file. A
    /// file type missing here makes the loops over eFile throw KeyNotFoundException.
    /// </summary>
    private static Dictionary<eFile, string[]> addressDic = new Dictionary<eFile, string[]>()
    {
        { eFile.Lobby, new string[]{ "LOBBY_KEY_1", "LOBBY_KEY_2" } },
        { eFile.GroupInfo, new string[]{ "GROUPINFO_KEY_1", "GROUPINFO_KEY_2" } },
        { eFile.Research, new string[]{ "RESEARCH_KEY_1", "RESEARCH_KEY_2" } },
        { eFile.Time, new string[]{ "TIME_KEY_1", "TIME_KEY_2" } },
        { eFile.Property, new string[]{ "PROPERTY_KEY_1", "PROPERTY_KEY_2" } },
        { eFile.Send, new string[]{ "SEND_KEY_1", "SEND_KEY_2" } },
        { eFile.Score, new string[]{ "SCORE_KEY_1", "SCORE_KEY_2" } },
        { eFile.Option, new string[]{ "OPTION_KEY_1", "OPTION_KEY_2" } },
        { eFile.Version, new string[]{ "VERSION_KEY_1", "VERSION_KEY_2" } },
    };

    /// <summary>
    /// SHA1 hash of each data file's plain JSON, keyed by file name. setSaveData refreshes it on
    /// every save and SaveVersion writes it into the Version file. LoadVersionData reads it back so
    /// getDecryptData can reject a data file whose content no longer matches.
    /// </summary>
    private static Dictionary<string, string> hashDic = new Dictionary<string, string>()
    {
        { eFile.Lobby.ToString(), string.Empty },
        { eFile.GroupInfo.ToString(), string.Empty },
        { eFile.Research.ToString(), string.Empty },
        { eFile.Time.ToString(), string.Empty },
        { eFile.Property.ToString(), string.Empty },
        { eFile.Send.ToString(), string.Empty },
        { eFile.Score.ToString(), string.Empty },
        { eFile.Option.ToString(), string.Empty },
    };

    /// <summary>
    /// Payload for cloud save. GetSaveDataForCloud fills the five summary fields. Each file entry
    /// holds that file's encrypted text from setSaveData, or, after SetLoadData, the text received
    /// from the cloud.
    /// </summary>
    private static Dictionary<string, string> dataForCloudDic = new Dictionary<string, string>()
    {
        { "Device", string.Empty },
        { "Level", string.Empty },
        { "Gold", string.Empty },
        { "Candy", string.Empty },
        { "DateTime", string.Empty },
        { eFile.Version.ToString(), string.Empty },
        { eFile.Lobby.ToString(), string.Empty },
        { eFile.GroupInfo.ToString(), string.Empty },
        { eFile.Research.ToString(), string.Empty },
        { eFile.Time.ToString(), string.Empty },
        { eFile.Property.ToString(), string.Empty },
        { eFile.Send.ToString(), string.Empty },
        { eFile.Score.ToString(), string.Empty },
        { eFile.Option.ToString(), string.Empty },
    };

    /// <summary>
    /// Encrypted text per file for the save in progress. SaveAllData replaces it with an empty
    /// dictionary before the Save* calls, and setSaveData uses Add, so each file may be set only
    /// once per save.
    /// </summary>
    private static Dictionary<eFile, string> dataForSaveDic;

    /// <summary>
    /// Title and body of the refund notice per language, keyed by version string.
    /// showUpdateGuideWindow falls back to EN for a language that has no entry here.
    /// </summary>
    private Dictionary<eLang, Dictionary<string, string[]>> updateGuideString = new Dictionary<eLang, Dictionary<string, string[]>>()
    {
        {
            eLang.KR, new Dictionary<string, string[]>()
            {
                { "1.0.0", new string[]{ "업데이트 관련 안내", "게임 기능의 업데이트로\n가격/보상이 변경되었습니다.\n관련 기록이 있으므로 <color=#FABCBCFF>캔디</color>가 지급됩니다.\n감사합니다." } },
            }
        },
        {

            eLang.EN, new Dictionary<string, string[]>()
            {
                { "1.0.0", new string[]{ "Notice", "Some values(prices, rewards)\nhave been updated.\nAdded missing <color=#FABCBCFF>candies</color> for you.\nThank you."} },
            }
        },

        {
            eLang.RT, new Dictionary<string, string[]>()
            {
                { "1.0.0", new string[]{ "уведомление", "Некоторые значения (цены, вознаграждения)\nбыли обновлены.\nДобавлены недостающие <color=#FABCBCFF>конфеты</color> для вас.\nСпасибо."} },
            }
        },
        {
            eLang.JP, new Dictionary<string, string[]>()
            {
                { "1.0.0", new string[]{ "案内", "ゲーム機能のアップデートで\n価格/補償が変更されました。\n影響を受けた方<color=#FABCBCFF>キャンディー</color>が支給されます。\nありがとうございます。" } },
            }
        }
    };

    /// <summary>
    /// Number of refund notices still open. Each showUpdateGuideWindow adds one and each dismissal
    /// handled in DataModifyByUpdate removes one; loading finishes when the count returns to zero.
    /// </summary>
    private int queueUpdataPopupCount;
    /// <summary>
    /// Saved in the Property file and exposed inverted through AllowADBanner.
    /// </summary>
    private bool removeTopAD;

    public string UserID;
    public string UserDevice;
    public List<ZombieLobbyData> ZombieList;
    public Dictionary<int, int> ZombieLevelDic;
    public Dictionary<int, eTraitType> ZombieTraitDic;
    public Dictionary<int, bool> ZombieTraitLockDic;
    public Dictionary<eBattleFirmType, int> BattleLevelDic;
    public Dictionary<eProductFirmType, int> ProductLevelDic;
    public Dictionary<eInvention, int> InventionLevelDic;
    public Dictionary<eInvention, DateTime> InventionDateDic;
    public Dictionary<eAchieveItem, long> AchievementStatusDic;
    public Dictionary<eCoolTime, DateTime> CoolTimeDic;
    public Dictionary<int, bool> LibZomSetRewardAcceptDic;
    public Dictionary<int, int> LibZomLvRewardAcceptDic;
    public Dictionary<int, long> ZombieMakeCountDic;
    public Dictionary<int, long> LibMonKillRewardAcceptDic;
    public Dictionary<int, long> MonsterKillCountDic;
    public Dictionary<int, DateTime> ShowdownClearDateDic;
    public DispatchInfo Dispatch;
    public TimeSpan OverloadRemainTime;
    public long CompositeCount;
    public SimpleLongEncrypt Gold;
    public SimpleLongEncrypt Gem;
    public double EXP;
    public double StackedEXP;
    public int AccountLevel;
    public int MaxGradeZombieID;
    public bool DidRating;
    public bool PushNotice;
    public int Tutorial;
    public Dictionary<int, int> QuestStates;
    /// <summary>
    /// Last serial handed out by AddZombie. It is saved as ZombieLastSerial, so serials keep rising
    /// across sessions.
    /// </summary>
    private long zombieSerial;
    public int NewbieStackCount;
    public float NewbieTimer;
    public float AutoCompositeTimer;
    public float AutoProductNewbieTimer;
    public bool PauseAutoProduct;
    public bool PauseAutoComposite;
    public int MaxClearedStage;
    public long HighestBattleReward;
    public DateTime LastSavedTime;
    public bool BGM;
    public bool SFX;
    public int EnergySave;
    public bool PreventSleep;
    /// <summary>
    /// Slot of the most recent backup, 0 to 9, or -1 before the first one. addBackupSlot advances
    /// it.
    /// </summary>
    public int BackupSlot;
    public DateTime LastBackupedTime;
    /// <summary>
    /// Version string of the app that wrote the loaded save, in major.minor.revision form.
    /// DataModifyByUpdate reads its third part and replaces it with Application.version once
    /// refunds are done.
    /// </summary>
    public string LoadedSaveSystemVersion;

    /// <summary>
    /// Sets the defaults that differ from zero, then builds the collections. InitializeUserProperty
    /// reads App.Instance.GameData, so the object can only be created after game data is loaded.
    /// </summary>
    public UserProperty()
    {
        this.UserID = string.Empty;
        this.UserDevice = string.Empty;

        this.OverloadRemainTime = TimeSpan.Zero;
        // Starting grade. checkMaxGradeZombie only ever raises it, and the 1.0.39 refund counts
        // grades above this value.
        this.MaxGradeZombieID = 101;

        this.PushNotice = true;
        this.Tutorial = -1;
        this.MaxClearedStage = 1;
        this.BGM = true;
        this.SFX = true;
        this.EnergySave = 3;
        this.BackupSlot = -1;

        this.LoadedSaveSystemVersion = string.Empty;
        this.IsLoadProcessFinished = false;
        this.InitializeUserProperty ();
    }

    #region 생성 및 복구

    /// <summary>
    /// Reads and parses each data file from the main save folder. fileErrorCode ends as 0 on
    /// success, as the getLoadData code of the first file that fails, or as 41 when parsing throws.
    /// With isNewPlayer true no file is read: every loader receives null and applies its defaults.
    /// </summary>
    private void LoadAllUserDataLocal(bool isNewPlayer, out int fileErrorCode)
    {
        if (isNewPlayer)
        {            
            // A new player takes the signed-in account's ID when there is one, else Guest; the
            // device ID is always this phone's.
            if (App.Instance.GameServiceMgr.IsConnected)
            {
                UserID = string.IsNullOrEmpty(PhoneInfo.UserID)? "Guest" : PhoneInfo.UserID;
                UserDevice = PhoneInfo.UID;
            }
            else
            {
                UserID = "Guest";
                UserDevice = PhoneInfo.UID;
            }
        }

        Dictionary<eFile, string> loadData = new Dictionary<eFile, string>();
        foreach (eFile type in Enum.GetValues(typeof(eFile)))
        {
            // Version is skipped because LoadUserProperty has already read it and filled hashDic,
            // which getLoadData needs to verify these files.
            if (type == eFile.Version)
                continue;

            if (isNewPlayer)
            {
                loadData.Add(type, null);
                continue;
            }            

            string path = getBaseSavefilePath(type);
            int errorCode = 0;
            loadData.Add(type, getLoadData(path, type, out errorCode));

            // Set after every file, so a failing file stops the loop with its own code and no
            // loader runs.
            fileErrorCode = errorCode;

            if (errorCode != 0)
                return;
        }

        // The loaders write straight into the fields, so a throw part way leaves the values that
        // the earlier loaders already set.
        try
        {
            LoadZombieData(loadData[eFile.Lobby]);
            LoadZombieFirmData(loadData[eFile.GroupInfo]);
            LoadResearchData(loadData[eFile.Research]);
            LoadTimeData(loadData[eFile.Time]);
            LoadPropertyData(loadData[eFile.Property]);
            LoadDispatchData(loadData[eFile.Send]);
            LoadScoreData(loadData[eFile.Score]);
            LoadOptionData(loadData[eFile.Option]);
        }
        catch (Exception)
        {
            fileErrorCode = 41;
            return;
        }

        fileErrorCode = 0;
    }

    /// <summary>
    /// Cloud entries hold encrypted text. Version is decrypted first because it fills hashDic,
    /// which the other files are checked against. The entries are then replaced in place by their
    /// plain JSON, and SaveAllData below re-encrypts them through setSaveData before they can be
    /// sent again. An entry that fails its decryption or hash check gives FileError. Other load
    /// types leave the profile untouched.
    /// </summary>
    private LoadType LoadAllUserDataCloud()
    {
        LoadType loadType = LoadVersionData(getDecryptData(eFile.Version, dataForCloudDic[eFile.Version.ToString()]));
        
        if (loadType == LoadType.Player)
        {
            foreach (eFile file in Enum.GetValues(typeof(eFile)))
            {
                if (file == eFile.Version)
                    continue;

                dataForCloudDic[file.ToString()] = getDecryptData(file, dataForCloudDic[file.ToString()]);
                if (dataForCloudDic[file.ToString()] == null)
                    return LoadType.FileError;
            }

            // Clears every collection first, since LoadZombieData appends to ZombieList instead of
            // replacing it.
            InitializeUserProperty();

            LoadZombieData(dataForCloudDic[eFile.Lobby.ToString()]);
            LoadZombieFirmData(dataForCloudDic[eFile.GroupInfo.ToString()]);
            LoadResearchData(dataForCloudDic[eFile.Research.ToString()]);
            LoadTimeData(dataForCloudDic[eFile.Time.ToString()]);
            LoadPropertyData(dataForCloudDic[eFile.Property.ToString()]);
            LoadDispatchData(dataForCloudDic[eFile.Send.ToString()]);
            LoadScoreData(dataForCloudDic[eFile.Score.ToString()]);
            LoadOptionData(dataForCloudDic[eFile.Option.ToString()]);

            // Writes the loaded cloud profile to the local files at once, which also re-encrypts
            // the entries in dataForCloudDic.
            SaveAllData();                        
        }

        return loadType;
    }

    /// <summary>
    /// Copies the entries of a cloud JSON object whose keys dataForCloudDic already has. Other keys
    /// are ignored, and missing keys keep their old value. Returns false when the text is not a
    /// JSON object or a value is null; entries copied before that point stay in place.
    /// </summary>
    public bool SetLoadData(string savedData)
    {
        try
        {            
            var obj = Json.Deserialize(savedData);
            var dic = (Dictionary<string, object>)obj;

            foreach (string key in dic.Keys)
            {
                if (dataForCloudDic.ContainsKey(key))
                {
                    dataForCloudDic[key] = dic[key].ToString();

                    if (dataForCloudDic[key] == null)
                        throw new System.ArgumentException("서버 저장 데이터 로드 실패", key);
                }
            }
        }
        catch (Exception)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Parses the decrypted Version file, restores UserID, UserDevice, LoadedSaveSystemVersion and
    /// the file hashes, and decides whose save it is. Null or empty input means there is no save. A
    /// missing key or a bad format gives FileError, and in that case the identity fields are not
    /// set.
    /// </summary>
    public LoadType LoadVersionData(string loadedData)
    {
        if (string.IsNullOrEmpty(loadedData))
        {
            return (App.Instance.GameServiceMgr.IsConnected) ? LoadType.NewPlayer : LoadType.NewGuest;
        }

        string lastUserID = string.Empty;
        string lastDeviceID = string.Empty;
        string lastSavedSystemVersion = string.Empty;

        try
        {
            var obj = Json.Deserialize(loadedData);
            var dic = (Dictionary<string, object>)obj;

            string keyVerSystemVersion = eVersion.SaveSystemVersion.ToString();            
            // A save without this key is treated as 1.0.0.
            lastSavedSystemVersion =  dic.ContainsKey(keyVerSystemVersion)? dic[keyVerSystemVersion].ToString(): "1.0.0";

            bool isSytemUpdated = lastSavedSystemVersion.Equals(Application.version) ? false : true;
            // A stored 0 that differs from the running version is read as 1.0.0.
            if (isSytemUpdated && lastSavedSystemVersion.Equals("0"))
            {
                lastSavedSystemVersion = "1.0.0";
            }

            string[] savedVerSplit = lastSavedSystemVersion.Split('.');
            // Third part of the version, e.g. 39 for 1.0.39, which names the ID keys. A version
            // with fewer than three parts throws here and gives FileError.
            int lastSavedRevision = Convert.ToInt32 (savedVerSplit [2]);
                                   
            if (!isSytemUpdated) //세이브 버전 동일
            {
                // Written by this same app version, so SaveVersion used the running revision:
                // UserID_v39 for 1.0.39.
                lastUserID = dic[eVersion.UserID_v.ToString() + lastSavedRevision.ToString()].ToString();
                lastDeviceID = dic[eVersion.DeviceID_v.ToString() + lastSavedRevision.ToString()].ToString();
            }
            else //세이브 버전 다름
            {
                if (lastSavedRevision == 0) //1.0.0
                {
                    lastSavedSystemVersion = "1.0.0";
                    // Revision 0 saves used keys without a suffix.
                    lastUserID = dic["UserID"].ToString();
                    lastDeviceID = dic["DeviceID"].ToString();
                }
                else if (10 <= lastSavedRevision && lastSavedRevision <= 14) //1.0.10 ~ 1.0.14
                {
                    // Saves from revisions 10 to 14 are read under the revision-11 keys first,
                    // then under their own revision.
                    try
                    {
                        lastUserID = dic["UserID_v11"].ToString();
                        lastDeviceID = dic["DeviceID_v11"].ToString();
                    }
                    catch (Exception)
                    {
                        lastUserID = dic["UserID_v" + lastSavedRevision].ToString();
                        lastDeviceID = dic["DeviceID_v" + lastSavedRevision].ToString();
                    }
                }
                else
                {
                    // Any other older revision uses its own suffix, e.g. UserID_v25 for 1.0.25.
                    string keyUserID = "UserID_v" + lastSavedRevision;
                    string keyDeviceID = "DeviceID_v" + lastSavedRevision;

                    lastUserID = dic[keyUserID].ToString();
                    lastDeviceID = dic[keyDeviceID].ToString();
                }
            }

            // Copies each data file's hash so getDecryptData can check those files; a save without
            // one of these keys fails as FileError.
            if (!isOldType)
            {
                foreach (eFile type in Enum.GetValues(typeof(eFile)))
                {
                    if (type == eFile.Version)
                        continue;

                    hashDic[type.ToString()] = (string)dic[type.ToString()];
                }
            }
        }
        catch (Exception)
        {
            return LoadType.FileError;
        }

        // Only reached after a clean parse, so a FileError leaves the previous identity in place.
        this.UserID = lastUserID;
        this.UserDevice = lastDeviceID;
        this.LoadedSaveSystemVersion = lastSavedSystemVersion;

        // 광고제거자,오프라인
        if (App.Instance.InAppMgr.IsConnected &&
            App.Instance.InAppMgr.IsRemoveAdsUser)
        {
            // With the store connected and the ad-removal purchase present, the save is accepted
            // without comparing account or device.
            return LoadType.Player;
        }

        // With a signed-in account, the saved user ID decides the result. Empty or equal adopts
        // the account, and Guest adopts it only on the same device; anything else is DiffPlayer.
        // An empty current account ID is handled as offline below.
        bool isConnectedGameSer = App.Instance.GameServiceMgr.IsConnected;
        if (isConnectedGameSer)
        {
            string curUserID = PhoneInfo.UserID;
            if (string.IsNullOrEmpty(curUserID))
            {
                isConnectedGameSer = false;
            }
            else
            {
                if (string.IsNullOrEmpty(this.UserID))
                {
                    this.UserID = curUserID;
                    return LoadType.Player;
                }
                else if (this.UserID.Equals(curUserID))
                {
                    return LoadType.Player;
                }
                else if (this.UserID == "Guest")
                {
                    if (this.UserDevice.Equals(PhoneInfo.UID))
                    {
                        this.UserID = curUserID;
                        return LoadType.Player;
                    }
                    else
                    {
                        return LoadType.DiffPlayer;
                    }
                }
                else
                {
                    return LoadType.DiffPlayer;
                }
            }
        }

        // Offline, or without an account ID, only the device ID is compared. A different device
        // turns the profile into a Guest on this phone and reports DiffGuest.
        if (!isConnectedGameSer)
        {
            if (UserDevice.Equals(PhoneInfo.UID))
            {
                return LoadType.Offline;
            }
            else if (UserDevice.Equals("SuperRootAdminUserNiceCapUltraSpecial"))
            {
                //세이브 포맷초기화 시,
                UserDevice = PhoneInfo.UID;
                // A stored device equal to this fixed value is accepted like a match and replaced
                // with this phone's ID.
                return LoadType.Offline;
            }

            this.UserID = "Guest";
            this.UserDevice = PhoneInfo.UID;
            return LoadType.DiffGuest;
        }

        return LoadType.DiffPlayer;
    }

    /// <summary>
    /// Appends one ZombieLobbyData per entry of the Lobby JSON list, so callers that reload call
    /// InitializeUserProperty first. Null or empty input adds nothing. IsLock and IsDispatched must
    /// be JSON booleans, or the cast throws.
    /// </summary>
    public void LoadZombieData(string loadedData)
    {
        if (string.IsNullOrEmpty(loadedData))
            return;

        IList loadZomJson = Json.Deserialize(loadedData) as IList;
        
            for (int z = 0; z < loadZomJson.Count; z++)
            {
                var dic = (Dictionary<string, object>)loadZomJson[z];
                ZombieLobbyData newData = new ZombieLobbyData(
                    Convert.ToInt32(dic[eZombie.ID.ToString()]),
                    Convert.ToInt64(dic[eZombie.Serial.ToString()]),
                    (bool)dic[eZombie.IsLock.ToString()],
                    (bool)dic[eZombie.IsDispatched.ToString()]
                    );

                ZombieList.Add(newData);
            }                
    }

    /// <summary>
    /// Fills level, trait and trait lock for every zombie ID in game data from the GroupInfo JSON,
    /// whose inner objects are keyed by the ID as text. An ID absent from the save throws
    /// KeyNotFoundException. Empty input instead sets every level to 1 and every trait to NoTrait,
    /// leaving the locks as they are.
    /// </summary>
    public void LoadZombieFirmData(string loadedData)
    {
        if (string.IsNullOrEmpty(loadedData))
        {
            var keys = new List<int>(this.ZombieLevelDic.Keys);
            foreach (int key in keys)
            {
                this.ZombieLevelDic[key] = 1;
                this.ZombieTraitDic[key] = eTraitType.NoTrait;
            }

            return;
        }
        
        var obj = Json.Deserialize(loadedData);
        var dic = (Dictionary<string, object>)obj;
        var levelDic = (Dictionary<string, object>)dic[eZomFirm.Level.ToString()];
        var traitDic = (Dictionary<string, object>)dic[eZomFirm.Trait.ToString()];
        var traitLockDic = (Dictionary<string, object>)dic[eZomFirm.TraitLock.ToString()];
        foreach (int id in App.Instance.GameData.ZombieDic.Keys)
        {            
            this.ZombieLevelDic[id] = Convert.ToInt32(levelDic[id.ToString()]);
            string loadTraitType = traitDic[id.ToString()].ToString();
            // Trait names are matched against eTraitType; an unknown name keeps the current trait
            // and lock.
            foreach (eTraitType type in Enum.GetValues(typeof(eTraitType)))
            {
                if (loadTraitType == type.ToString())
                {
                    this.ZombieTraitDic[id] = type;
                    this.ZombieTraitLockDic[id] = (bool)traitLockDic[id.ToString()];
                    break;
                }
            }
        }        
    }

    /// <summary>
    /// Reads the Research JSON. Battle types and achievements must all be present or it throws.
    /// Missing product types get 0, and missing inventions get level 0 and DateTime.MinValue, so
    /// newer enum members load from files that lack them. Empty input only sets NewbieStackCount to
    /// 3.
    /// </summary>
    public void LoadResearchData(string loadedData)
    {
        if (string.IsNullOrEmpty(loadedData))
        {
            NewbieStackCount = 3;
            return;
        }

        var obj = Json.Deserialize(loadedData);
        var dic = (Dictionary<string, object>)obj;

        var battleFirmDic = (Dictionary<string, object>)dic[eResearch.Firm_Battle.ToString()];
        var productFirmDic = (Dictionary<string, object>)dic[eResearch.Firm_Product.ToString()];
        var inventionFirmDic = (Dictionary<string, object>)dic[eResearch.Firm_Invention.ToString()];
        var inventionDateDic = (Dictionary<string, object>)dic[eResearch.Date_Invention.ToString()];
        var achieveDic = (Dictionary<string, object>)dic[eResearch.Achivement.ToString()];
        int numerOfNewbieToken = Convert.ToInt32(dic[eResearch.NewbieStackCount.ToString()]);

        foreach (eBattleFirmType type in Enum.GetValues(typeof(eBattleFirmType)))
        {
            this.BattleLevelDic[type] = Convert.ToInt32(battleFirmDic[type.ToString()]);
        }

        foreach (eProductFirmType type in Enum.GetValues(typeof(eProductFirmType)))
        {
            string keyType = type.ToString();
            this.ProductLevelDic[type] = (productFirmDic.ContainsKey(keyType)) ? Convert.ToInt32(productFirmDic[keyType]) : 0;
        }

        foreach (eInvention type in Enum.GetValues(typeof(eInvention)))
        {
            if (!inventionFirmDic.ContainsKey(type.ToString()))
            {
                this.InventionLevelDic[type] = 0;
                this.InventionDateDic[type] = DateTime.MinValue;
                continue;
            }
            
            this.InventionLevelDic[type] = Convert.ToInt32(inventionFirmDic[type.ToString()]);
            this.InventionDateDic[type] = Convert.ToDateTime(inventionDateDic[type.ToString()].ToString());
        }        

        foreach (eAchieveItem type in Enum.GetValues(typeof(eAchieveItem)))
        {
            this.AchievementStatusDic[type] = Convert.ToInt64(achieveDic[type.ToString()]);
        }

        this.NewbieStackCount = numerOfNewbieToken;
    }

    /// <summary>
    /// Reads the Time JSON. Each cooldown end is capped at now plus the matching CoolTimeADBuff
    /// entry, and an end before 2017 is reset to the 2017 default. Empty input resets every
    /// cooldown to that default and LastSavedTime to now, leaving the other timers alone.
    /// </summary>
    public void LoadTimeData(string loadedData)
    {
        if (string.IsNullOrEmpty(loadedData))
        {
            foreach (eCoolTime type in Enum.GetValues(typeof(eCoolTime)))
            {
                this.CoolTimeDic[type] = new DateTime(2017, 10, 1, 00, 00, 00);
            }
            this.LastSavedTime = App.Instance.CurrentTime;
            return;
        }
        App app = App.Instance;
        
        var obj = Json.Deserialize(loadedData);
        var dic = (Dictionary<string, object>)obj;

        var coolTimeDic = (Dictionary<string, object>)dic[eTime.CoolTime.ToString()];

        TimeSpan overloadRemainTime = TimeSpan.Parse(dic[eTime.OverloadRemainTime.ToString()].ToString());

        int loadNewbieTimer = Convert.ToInt32(dic[eTime.NewbieTimer.ToString()]);
        int loadAutoCompTimer = Convert.ToInt32(dic[eTime.AutoCompositeTimer.ToString()]);
        int loadAutoProdTimer = Convert.ToInt32(dic[eTime.AutoProductNewbieTimer.ToString()]);

        DateTime loadSavedTime = Convert.ToDateTime(dic[eTime.SavedTime.ToString()].ToString());
        var showdownClearTimeDic = (Dictionary<string, object>)dic[eTime.ShowdownClearTime.ToString()];

        string keyLastBackup = eTime.LastBackupedTime.ToString();
        // A save without a backup time gets a fixed past date, so the first SaveAllData after
        // loading makes a backup.
        DateTime lastBackupTime = (dic.ContainsKey(keyLastBackup))? Convert.ToDateTime(dic[keyLastBackup].ToString()) : new DateTime(2017, 12, 4, 00, 00, 00);
        
        foreach (eCoolTime type in Enum.GetValues(typeof(eCoolTime)))
        {
            this.CoolTimeDic[type] = DateTime.Parse(coolTimeDic[type.ToString()].ToString());

            // Example: with a 1-hour maximum and a saved end 5 hours ahead, the end becomes now
            // plus 1 hour.
            TimeSpan remainCoolTime = this.CoolTimeDic[type] - app.CurrentTime;
            TimeSpan maxCoolTime = app.GameData.CoolTimeADBuff[type];
            if (remainCoolTime > maxCoolTime)
            {
                this.CoolTimeDic[type] = app.CurrentTime + maxCoolTime;
            }
            else
            {
                if (this.CoolTimeDic[type].Year < 2017)
                {
                    this.CoolTimeDic[type] = new DateTime(2017, 10, 1, 00, 00, 00);
                }
            }
        }

        // Only stages whose ID ends in 1 (11, 21, ...) are tracked. Each one defaults to a fixed
        // date unless the save has a date for it.
        Dictionary<int, StageInfoLevelDB> showdownDic = App.Instance.GameData.ShowdownDic;
        foreach (int stageID in showdownDic.Keys)
        {
            if (stageID % 10 != 1)
                continue;

            string keyLv = stageID.ToString();
            this.ShowdownClearDateDic[stageID] = new DateTime(2017, 12, 4);
            if (showdownClearTimeDic.ContainsKey (keyLv)) {
                this.ShowdownClearDateDic [stageID] = Convert.ToDateTime(showdownClearTimeDic[keyLv].ToString());
            }
        }

        // These scalar fields are assigned only after all parsing, so a failure above leaves them
        // unchanged.
        OverloadRemainTime = overloadRemainTime;
        NewbieTimer = loadNewbieTimer;
        AutoCompositeTimer = loadAutoCompTimer;
        AutoProductNewbieTimer = loadAutoProdTimer;
        LastSavedTime = loadSavedTime;
        LastBackupedTime = lastBackupTime;
    }

    /// <summary>
    /// Reads currencies, experience, level, the ad flag, the tutorial state and the last zombie
    /// serial from the Property JSON; every key is required. Empty input zeroes gold and Gem and
    /// leaves the rest, zombieSerial included, unchanged.
    /// </summary>
    public void LoadPropertyData(string loadedData)
    {
        if (string.IsNullOrEmpty(loadedData))
        {
            this.Gold.Value = 0;
            this.Gem.Value = 0;
            return;
        }

        var obj = Json.Deserialize(loadedData);
        var dic = (Dictionary<string, object>)obj;

        long loadZomSerial = Convert.ToInt64(dic[eProperty.ZombieLastSerial.ToString()]);
        double loadEXP = Convert.ToDouble(dic[eProperty.EXP.ToString()]);
        double loadStackedEXP = Convert.ToDouble(dic[eProperty.StackedEXP.ToString()]);
        int loadAccountLevel = Convert.ToInt32(dic[eProperty.AccountLv.ToString()]);
        // This local shadows the field of the same name; the this. assignment below is what stores
        // it.
        bool removeTopAD = (bool)dic[eProperty.RemoveAD.ToString()];
        int tutorialState = Convert.ToInt32(dic[eProperty.Tutorial.ToString()]);
        long loadedGold = Convert.ToInt64(dic[eProperty.Gold.ToString()]);
        long loadedGem = Convert.ToInt64(dic[eProperty.Candy.ToString()]);

        zombieSerial = loadZomSerial;
        this.Gold.Value = loadedGold;
        this.Gem.Value = loadedGem;
        this.EXP = loadEXP;
        this.StackedEXP = loadStackedEXP;
        this.AccountLevel = loadAccountLevel;
        this.removeTopAD = removeTopAD;
        this.Tutorial = tutorialState;
    }

    /// <summary>
    /// Reads the Send JSON into Dispatch. The reward is read only while dispatched and is 0
    /// otherwise. When not dispatched and the saved finish time is earlier than
    /// Dispatch.LastFinishTime already in memory, both times take the in-memory value. Empty input
    /// leaves Dispatch as it is.
    /// </summary>
    public void LoadDispatchData(string loadedData)
    {
        if (string.IsNullOrEmpty(loadedData))
            return;
        
        var obj = Json.Deserialize(loadedData);
        var dic = (Dictionary<string, object>)obj;

        bool isDispatched = (bool)dic[eDispatch.IsDispatched.ToString()];
        DateTime finishTime = Convert.ToDateTime(dic[eDispatch.FinishTime.ToString()].ToString());
        DateTime lastFinshTime = Convert.ToDateTime(dic[eDispatch.LastFinishTime.ToString()].ToString());
        int duration = Convert.ToInt32(dic[eDispatch.Duration.ToString()]);
        long goldReward = (isDispatched) ? Convert.ToInt64(dic[eDispatch.GoldReward.ToString()]) : 0;

        if (!isDispatched && finishTime < this.Dispatch.LastFinishTime)
        {
            finishTime = this.Dispatch.LastFinishTime;
            lastFinshTime = this.Dispatch.LastFinishTime;
        }

        this.Dispatch.IsDispatched = isDispatched;
        this.Dispatch.ScheduledFinishTime = finishTime;
        this.Dispatch.LastFinishTime = lastFinshTime;
        this.Dispatch.Duration = duration;
        this.Dispatch.GoldReward = goldReward;
    }

    /// <summary>
    /// Reads counters and reward flags from the Score JSON. Zombie entries are required for every
    /// game-data zombie ID, and monster entries default to 0 when missing. QuestStates is optional,
    /// and each saved quest ID is added or overwritten. Empty input only resets MaxClearedStage to
    /// 1.
    /// </summary>
    public void LoadScoreData(string loadedData)
    {
        if (string.IsNullOrEmpty(loadedData))
        {
            this.MaxClearedStage = 1;
            return;
        }

        var obj = Json.Deserialize(loadedData);
        var dic = (Dictionary<string, object>)obj;
        var makeCountDic = (Dictionary<string, object>)dic[eScore.ZombieMakeCount.ToString()];
        var libSetDic = (Dictionary<string, object>)dic[eScore.Lib_Zom_Set.ToString()];
        var libLvDic = (Dictionary<string, object>)dic[eScore.Lib_Zom_Lv.ToString()];
        var libMonKillDic = (Dictionary<string, object>)dic[eScore.Lib_Mon_Kill.ToString()];
        var monKillCountDic = (Dictionary<string, object>)dic[eScore.MonsterKillCount.ToString()];

        long loadCompositeCount = Convert.ToInt64(dic[eScore.CompositeCount.ToString()]);        
        int loadMaxClearedStage = Convert.ToInt32(dic[eScore.MaxCleardStage.ToString()]);
        long loadHighestReward = Convert.ToInt64(dic[eScore.HighestBattleReward.ToString()]);
        string keyQuestStates = eScore.QuestStates.ToString();
        var questStatesDic = (dic.ContainsKey(keyQuestStates)) ? (Dictionary<string, object>)dic[keyQuestStates] : null;
        
        foreach (int index in App.Instance.GameData.ZombieDic.Keys)
        {
            ZombieMakeCountDic[index] = Convert.ToInt64(makeCountDic[index.ToString()]);
            LibZomLvRewardAcceptDic[index] = Convert.ToInt32(libLvDic[index.ToString()]);

            // Set rewards exist only for IDs where ID minus 100 is a multiple of 5, e.g. 105 and
            // 110, matching the keys InitializeUserProperty creates.
            if ((index - 100) % 5 == 0)
            {
                LibZomSetRewardAcceptDic[index] = (bool)libSetDic[index.ToString()];
            }
        }

        foreach (int index in App.Instance.GameData.MonsterDic.Keys)
        {
            // Monster ID 0 is never tracked.
            if (index == 0) continue;

            bool isMissing = false;

            string key = index.ToString();
            if (!libMonKillDic.ContainsKey(key))
            {
                LibMonKillRewardAcceptDic[index] = 0;
                isMissing = true;
            }
            if (!monKillCountDic.ContainsKey(key))
            {
                MonsterKillCountDic[index] = 0;
                isMissing = true;
            }

            // If either key is missing, neither saved value is read: the missing one is set to 0
            // and the other keeps its current value.
            if (isMissing) continue;

            LibMonKillRewardAcceptDic[index] = Convert.ToInt64(libMonKillDic[index.ToString()]);
            MonsterKillCountDic[index] = Convert.ToInt64(monKillCountDic[index.ToString()]);
        }

        if (questStatesDic != null)
        {
            foreach (var item in questStatesDic)
            {
                int id = Convert.ToInt32(item.Key);
                this.QuestStates[id] = Convert.ToInt32(item.Value);
            }
        }     
        
        
        this.CompositeCount = loadCompositeCount;
        this.MaxClearedStage = loadMaxClearedStage;
        this.HighestBattleReward = loadHighestReward;        
    }

    /// <summary>
    /// Reads settings from the Option JSON; only BackupSlot may be missing, and it then becomes -1.
    /// Empty input restores the sound, sleep, energy and backup defaults and leaves the pause,
    /// rating and notice flags unchanged.
    /// </summary>
    public void LoadOptionData(string loadedData)
    {
        if (string.IsNullOrEmpty(loadedData))
        {
            BGM = true;
            SFX = true;
            PreventSleep = false;
            EnergySave = 3;
            BackupSlot = -1;
            return;
        }

        var obj = Json.Deserialize(loadedData);
        var dic = (Dictionary<string, object>)obj;

        this.PauseAutoProduct = (bool)dic[eOption.PauseAutoProduct.ToString()];
        this.PauseAutoComposite = (bool)dic[eOption.PauseAutoComposite.ToString()];
        this.BGM = (bool)dic[eOption.BGM.ToString()];
        this.SFX = (bool)dic[eOption.SFX.ToString()];
        this.EnergySave = Convert.ToInt32(dic[eOption.EnergySave.ToString()]);
        this.PreventSleep = (bool)dic[eOption.PreventSleep.ToString()];
        this.DidRating = (bool)dic[eOption.DidRating.ToString()];
        this.PushNotice = (bool)dic[eOption.PushNotice.ToString()];

        string keyBackupSlot = eOption.BackupSlot.ToString();
        this.BackupSlot = (dic.ContainsKey(keyBackupSlot))? Convert.ToInt32(dic[keyBackupSlot]): -1;
    }

    #endregion

    #region 저장, 로드
    private static string getBaseSavefilePath(eFile type)
    {
        return PhoneInfo.GetSavePath(type);
    }

    /// <summary>
    /// Path of a data file inside a backup slot's folder; e.g. the Lobby file of slot 3 is
    /// Lobby.data in that slot's folder.
    /// </summary>
    private static string getBackupSavefilePath(int slot, eFile type)
    {
        string baseFolder = PhoneInfo.GetBackupSavePath(slot);
        string fileName = string.Format("{0}.data", type);
        return Path.Combine(baseFolder, fileName);
    }

    /// <summary>
    /// Reads and decrypts one save file, returning its plain JSON or null. Codes: 1 means the file
    /// is missing, 2 means the read failed twice, 25 or 35 an empty file (Version or other), 30 or
    /// 39 a failed decryption or hash check, and 0 success.
    /// </summary>
    private static string getLoadData(string path, eFile type, out int fileErrorCode)
    {
        if (!File.Exists(path))
        {
            fileErrorCode = 1;
            return null;
        }

        string encStr = null;
        Func<int> readFile = delegate
        {
            try
            {   
                encStr = File.ReadAllText(path);
            }
            catch (Exception)
            {
                return 2;
            }

            return 0;
        };

        fileErrorCode = readFile();
        // One retry after a read exception before giving up.
        if (fileErrorCode == 2)
        {
            fileErrorCode = readFile();
            if (fileErrorCode == 2)
                return null;
        }

        if (string.IsNullOrEmpty(encStr))
        {
            if (type == eFile.Version)
                fileErrorCode = 25;
            else
                fileErrorCode = 35;

            return null;
        }

        string decStr = getDecryptData(type, encStr);

        if (string.IsNullOrEmpty(decStr))
        {
            if (type == eFile.Version)
                fileErrorCode = 30;
            else
                fileErrorCode = 39;

            return null;
        }

        fileErrorCode = 0;
        return decStr;
    }

    /// <summary>
    /// Tries complete backup slots newest first and loads the first one whose Version passes
    /// LoadVersionData as Player or Offline; fileErrorCode 100 means success. A Version problem
    /// gives its getLoadData code plus 100, or 140, and moves to the next slot; a parse failure
    /// gives 141 and moves on. A data file that fails to read ends the search with its code plus
    /// 100. If no slot loads, the code is 403 and backupTime is DateTime.MinValue.
    /// </summary>
    private void getLoadRecentBackup(out int fileErrorCode, out DateTime backupTime)
    {
        List<BackupSlotInfo> backupSlots = getBackupSlots();

        backupSlots.Sort(delegate (BackupSlotInfo d1, BackupSlotInfo d2)
        {
            return d2.BackupTime.CompareTo(d1.BackupTime);
        });

        for (int i = 0; i < backupSlots.Count; i++)
        {
            int currentSlot = backupSlots[i].Slot;
            backupTime = backupSlots[i].BackupTime;

            LoadType loadType = LoadType.FileError;
            string pathVersion = getBackupSavefilePath(currentSlot, eFile.Version);

            int errorCode = 0;
            string decDataVersion = getLoadData(pathVersion, eFile.Version, out errorCode);

            if (errorCode == 0)
            {
                // This also sets UserID, UserDevice, LoadedSaveSystemVersion and hashDic from the
                // slot, and the file checks below depend on them.
                loadType = this.LoadVersionData(decDataVersion);

                if (loadType == LoadType.FileError)
                {
                    fileErrorCode = 140;
                    continue;
                }
            }
            else
            {
                fileErrorCode = errorCode + 100;
                continue;
            }

            if (loadType == LoadType.Player || loadType == LoadType.Offline)
            {
                fileErrorCode = 100;
                Dictionary<eFile, string> loadData = new Dictionary<eFile, string>();
                foreach (eFile type in Enum.GetValues(typeof(eFile)))
                {
                    if (type == eFile.Version)
                        continue;

                    string path = getBackupSavefilePath(currentSlot, type);

                    errorCode = 0;

                    loadData.Add(type, getLoadData(path, type, out errorCode));

                    // Each file's code plus 100, so a clean read leaves 100 and a missing file
                    // returns 101.
                    fileErrorCode = errorCode + 100;

                    if (errorCode != 0)
                        return;
                }

                try
                {
                    // Reset first: LoadZombieData appends to what a failed load left in ZombieList.
                    InitializeUserProperty();
                    LoadZombieData(loadData[eFile.Lobby]);
                    LoadZombieFirmData(loadData[eFile.GroupInfo]);
                    LoadResearchData(loadData[eFile.Research]);
                    LoadTimeData(loadData[eFile.Time]);
                    LoadPropertyData(loadData[eFile.Property]);
                    LoadDispatchData(loadData[eFile.Send]);
                    LoadScoreData(loadData[eFile.Score]);
                    LoadOptionData(loadData[eFile.Option]);
                }
                catch (Exception)
                {
                    fileErrorCode = 141;
                    continue;
                }

                fileErrorCode = 100;
                return;
            }
        }

        fileErrorCode = 403;
        backupTime = System.DateTime.MinValue;
    }

    /// <summary>
    /// Lists the slots from 0 to 9 that have a BaseInfo.data whose first line parses as a date and
    /// a non-empty file for every eFile. The list is in slot order; the caller sorts it. A
    /// BaseInfo.data that is empty or holds no date throws out of this method.
    /// </summary>
    private static List<BackupSlotInfo> getBackupSlots()
    {
        List<BackupSlotInfo> origBackupSlots = new List<BackupSlotInfo>();

        for (int i = 0; i < 10; ++i)
        {
            string baseFolder = PhoneInfo.GetBackupSavePath(i);

            string fileName = "BaseInfo.data";
            string baseInfoPath = Path.Combine(baseFolder, fileName);

            if (!File.Exists(baseInfoPath))
                continue;

            string[] loadStr = File.ReadAllLines(baseInfoPath);
            DateTime loadTime = Convert.ToDateTime(loadStr[0]);

            bool isComplete = true;
            foreach (eFile type in Enum.GetValues(typeof(eFile)))
            {
                fileName = string.Format("{0}.data", type);
                string path = Path.Combine(baseFolder, fileName);

                string encStr = File.Exists(path) ? File.ReadAllText(path) : null;

                if (string.IsNullOrEmpty(encStr))
                {
                    isComplete = false;
                    break;
                }
            }

            if (isComplete)
            {
                origBackupSlots.Add(new BackupSlotInfo { Slot = i, BackupTime = loadTime });
            }
        }

        return origBackupSlots;
    }

    /// <summary>
    /// Decrypts with PKCS7 padding, then falls back to DecryptAES; if both throw, the text stays
    /// empty. Version text is returned without a hash check because it carries the hashes. Any
    /// other file is returned only if its SHA1 matches hashDic, so LoadVersionData must run first;
    /// otherwise the result is null.
    /// </summary>
    private static string getDecryptData(eFile type, string encStr)
    {
        string decStr = string.Empty;
        isOldType = false;
        try
        {
            decStr = Encrypt.DecryptAESPKCS7Padding(encStr, addressDic[type][0], addressDic[type][1], false);
        }
        catch (Exception)
        {
            try
            {
                decStr = Encrypt.DecryptAES(encStr, addressDic[type][0], addressDic[type][1], false);
            }
            catch (Exception)
            {
            }
        }

        if (!isOldType && type != eFile.Version)
        {
            if (Encrypt.VerifySHA1Hash(decStr, hashDic[type.ToString()]))
            {
                return decStr;
            }
        }
        else
        {
            if (type == eFile.Version)
            {
                return decStr;
            }
            else if (isOldType)
            {
                return decStr;
            }
        }

        return null;
    }   

    /// <summary>
    /// Serializes, encrypts and writes every file. With a signed-in account, a saved ID that is
    /// empty or Guest adopts the account; a different account shows a quit popup and nothing is
    /// saved. Unless onFocusOut is set, a backup of the files already on disk is taken first when
    /// five minutes have passed since the last one.
    /// </summary>
    public void SaveAllData(bool onFocusOut = false)
    {
        App app = App.Instance;
        if (app.GameServiceMgr.IsConnected)
        {
            string curUserID = PhoneInfo.UserID;
            if (string.IsNullOrEmpty(curUserID))
            {
                //doNothing
            }
            else
            {
                if (string.IsNullOrEmpty(this.UserID))
                {
                    this.UserID = curUserID;
                }
                else if (this.UserID == "Guest")
                {
                    this.UserID = curUserID;
                }
                else if (!this.UserID.Equals(curUserID))
                {
                    app.ShowOneButtonPopup(app.Lang.Word(90090040), app.Lang.Word(89000001), app.Lang.Word(90000003), delegate { Application.Quit(); }, true, 120);
                    return;
                }
            }
        }

        //주기에 맞춰 백업;
        if (!onFocusOut)
        {
            // Runs before the new files are written, so the backup holds the previous save.
            // LastBackupedTime is set before SaveTimeData so that the new time is saved too.
            if ((app.CurrentTime - LastBackupedTime).TotalMinutes >= 5)
            {
                addBackupSlot();
                LastBackupedTime = App.Instance.CurrentTime;
                makeBackup(BackupSlot, Gold.Value, Gem.Value, AccountLevel);
            }
        }
               
        // A fresh buffer each save, because setSaveData would throw on a second Add for the same
        // file.
        dataForSaveDic = new Dictionary<eFile, string>();
        
        SaveZombieData();
        SaveZombieFirmData();
        SaveResearchData();
        SaveTimeData();
        SavePropertyData();
        SaveDispatchData();
        SaveScoreData();
        SaveOptionData();
        // Must run last: it stores the hashes that the calls above have just put in hashDic.
        SaveVersion();

        writeSaveData();
    }

    /// <summary>
    /// Builds the JSON sent to the cloud from summary fields read now plus each file's encrypted
    /// text from the last setSaveData. Call it after SaveAllData so the file entries match the
    /// current profile.
    /// </summary>
    public string GetSaveDataForCloud()
    {     
        dataForCloudDic["Device"] = PhoneInfo.Model;
        dataForCloudDic["Level"] = AccountLevel.ToString();
        dataForCloudDic["Gold"] = Gold.Value.ToString();
        dataForCloudDic["Candy"] = Gem.Value.ToString();
        dataForCloudDic["DateTime"] = LastSavedTime.ToString();
        
        string dataForServer = Json.Serialize(dataForCloudDic);
        
        return dataForServer;
    }

    //dataForSaveDic에 data 추가.
    public void SaveZombieData()
    {
        // One dictionary per zombie, keyed by eZombie names in the JSON, kept in list order.
        List<Dictionary<eZombie, object>> saveList = new List<Dictionary<eZombie, object>>();
        for (int i = 0; i < this.ZombieList.Count; i++)
        {
            saveList.Add(new Dictionary<eZombie, object>
            {
                { eZombie.Serial, ZombieList[i].Serial },
                { eZombie.ID, ZombieList[i].ID },
                { eZombie.IsLock, ZombieList[i].IsLock },
                { eZombie.IsDispatched, ZombieList[i].IsDispatched },
            });                       
        }

        string saveMsg = Json.Serialize(saveList);

        setSaveData(eFile.Lobby, saveMsg);
    }

    /// <summary>
    /// Serializes the three zombie dictionaries as they are; LoadZombieFirmData reads them back by
    /// zombie ID text.
    /// </summary>
    public void SaveZombieFirmData()
    {       
        var dic = new Dictionary<eZomFirm, object>
        {
            { eZomFirm.Level, this.ZombieLevelDic },
            { eZomFirm.Trait, this.ZombieTraitDic },
            { eZomFirm.TraitLock, ZombieTraitLockDic },
        };

        string saveMsg = Json.Serialize(dic);

        setSaveData(eFile.GroupInfo, saveMsg);
    }

    public void SaveResearchData()
    {
        var dic = new Dictionary<eResearch, object>
        {
            { eResearch.Firm_Battle, this.BattleLevelDic },
            { eResearch.Firm_Product, this.ProductLevelDic },
            { eResearch.Firm_Invention, this.InventionLevelDic },
            { eResearch.Date_Invention, this.InventionDateDic },
            { eResearch.Achivement, this.AchievementStatusDic },
            { eResearch.NewbieStackCount, this.NewbieStackCount }
        };

        string saveMsg = Json.Serialize(dic);

        setSaveData(eFile.Research, saveMsg);
    }

    /// <summary>
    /// Sets LastSavedTime to now before serializing. Timers are cast to int, which drops fractions
    /// of a second: 12.8 is stored as 12.
    /// </summary>
    public void SaveTimeData()
    {
        LastSavedTime = App.Instance.CurrentTime;

        var dic = new Dictionary<eTime, object>
        {
            { eTime.CoolTime, this.CoolTimeDic },
            { eTime.OverloadRemainTime, this.OverloadRemainTime },
            { eTime.NewbieTimer, (int)this.NewbieTimer },
            { eTime.AutoCompositeTimer, (int)this.AutoCompositeTimer },
            { eTime.AutoProductNewbieTimer, (int)this.AutoProductNewbieTimer },
            { eTime.ShowdownClearTime, this.ShowdownClearDateDic },
            { eTime.SavedTime, this.LastSavedTime },
            { eTime.LastBackupedTime, this.LastBackupedTime },
        };

        string saveMsg = Json.Serialize(dic);

        setSaveData(eFile.Time, saveMsg);
    }

    public void SavePropertyData()
    {
        var dic = new Dictionary<eProperty, object>
        {
            { eProperty.ZombieLastSerial, zombieSerial },
            { eProperty.Gold, Gold.Value },
            { eProperty.Candy, Gem.Value },
            { eProperty.EXP, EXP },
            { eProperty.StackedEXP, StackedEXP },
            { eProperty.AccountLv, AccountLevel },
            { eProperty.RemoveAD, removeTopAD },
            { eProperty.Tutorial, Tutorial },
        };

        string saveMsg = Json.Serialize(dic);

        setSaveData(eFile.Property, saveMsg);
    }

    public void SaveDispatchData()
    {
        var dic = new Dictionary<eDispatch, object>
        {
            { eDispatch.IsDispatched, Dispatch.IsDispatched },
            { eDispatch.FinishTime, Dispatch.ScheduledFinishTime },
            { eDispatch.LastFinishTime, Dispatch.LastFinishTime },
            { eDispatch.Duration, Dispatch.Duration },
            { eDispatch.GoldReward, Dispatch.GoldReward },
        };

        string saveMsg = Json.Serialize(dic);

        setSaveData(eFile.Send, saveMsg);
    }

    public void SaveScoreData()
    {
        var dic = new Dictionary<eScore, object>
        {
            { eScore.ZombieMakeCount, this.ZombieMakeCountDic },
            { eScore.CompositeCount, this.CompositeCount },
            { eScore.Lib_Zom_Set, this.LibZomSetRewardAcceptDic },
            { eScore.Lib_Zom_Lv, this.LibZomLvRewardAcceptDic },
            { eScore.Lib_Mon_Kill, this.LibMonKillRewardAcceptDic },
            { eScore.MonsterKillCount, this.MonsterKillCountDic },
            { eScore.MaxCleardStage, this.MaxClearedStage },
            { eScore.HighestBattleReward, this.HighestBattleReward },
            { eScore.QuestStates, this.QuestStates },
        };

        string saveMsg = Json.Serialize(dic);

        setSaveData(eFile.Score, saveMsg);
    }

    public void SaveOptionData()
    {
        var dic = new Dictionary<eOption, object>
        {
            { eOption.PauseAutoProduct, this.PauseAutoProduct },
            { eOption.PauseAutoComposite, this.PauseAutoComposite },
            { eOption.BGM, this.BGM },
            { eOption.SFX, this.SFX },
            { eOption.EnergySave, this.EnergySave },
            { eOption.PreventSleep, this.PreventSleep },
            { eOption.DidRating, this.DidRating },
            { eOption.PushNotice, this.PushNotice },
            { eOption.BackupSlot, this.BackupSlot },
        };

        string saveMsg = Json.Serialize(dic);

        setSaveData(eFile.Option, saveMsg);    
    }

    /// <summary>
    /// Writes the identity and the per-file hashes. The ID keys carry the running revision, e.g.
    /// UserID_v39 for 1.0.39, which LoadVersionData reads back. The device ID saved is always this
    /// phone's, not UserDevice.
    /// </summary>
    public void SaveVersion()
    {
        string[] split = Application.version.Split('.');

        int verNumber = Convert.ToInt32(split[2]);
        string keyUserID = eVersion.UserID_v.ToString() + verNumber.ToString();
        string keyDeviceID = eVersion.DeviceID_v.ToString() + verNumber.ToString();
        string keySaveSystemVer = eVersion.SaveSystemVersion.ToString();

        var dic = new Dictionary<string, object>
        {
            { keyUserID, this.UserID },
            { keyDeviceID, PhoneInfo.UID },
            { keySaveSystemVer, Application.version },
        };        

        // Every other eVersion name is a file name, so its hash comes from hashDic; an eVersion
        // member with no hashDic entry throws.
        foreach (eVersion type in Enum.GetValues(typeof(eVersion)))
        {
            if (type == eVersion.UserID_v || type == eVersion.DeviceID_v || type == eVersion.SaveSystemVersion)
                continue;

            string ver = type.ToString();            
            dic.Add(ver, hashDic[ver]);
        }

        string saveMsg = Json.Serialize(dic);

        setSaveData(eFile.Version, saveMsg);
    }

    /// <summary>
    /// Writes each file's encrypted text into the main save folder, replacing the old file. Nothing
    /// is written if any entry is empty. On an exception it shows the error popup and stops, and
    /// the remaining files keep their previous content.
    /// </summary>
    private void writeSaveData()
    {
        foreach (string value in dataForSaveDic.Values)
        {
            if (string.IsNullOrEmpty(value))
                return;
        }

        foreach (var kvp in dataForSaveDic)
        {
            try
            {
                string path = PhoneInfo.GetSavePath(kvp.Key);
                using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    using (StreamWriter sw = new StreamWriter(fileStream))
                    {
                        sw.WriteLine(kvp.Value);
                        sw.Flush();
                        sw.Close();
                    }

                    fileStream.Close();
                }
            }
            catch (Exception ex)
            {
                ShowSaveErrorPopup(ex);
                break;
            }
        }
    }

    /// <summary>
    /// Reports a write failure with the exception message in the body. The left button opens the
    /// help page, in Korean or in English; the right button and Back run an empty action.
    /// </summary>
    private void ShowSaveErrorPopup(Exception ex)
    {
        UIWindowInfo errorWindow = new UIWindowInfo();
        errorWindow.Title = App.Instance.Lang.Word(89000000) + " ECode : 503";
        errorWindow.Content = string.Format(App.Instance.Lang.Word(89000101), ex.Message);

        errorWindow.LBttnText = App.Instance.Lang.Word(600200);
        errorWindow.LBActive = true;
        errorWindow.LBttnAction = delegate ()
        {
            if (PhoneInfo.Language == eLang.KR)
            {
                Application.OpenURL("https://help.example/hc/ko");
            }
            else
            {
                Application.OpenURL("https://help.example/hc/en-us");
            }
        };

        errorWindow.UseMargin = false;

        errorWindow.MBActive = false;

        errorWindow.RBActive = true;
        errorWindow.RBttnText = App.Instance.Lang.Word(90000004);
        errorWindow.RBttnAction = delegate ()
        {
        };

        errorWindow.BackAction = delegate ()
        {
            errorWindow.RBttnAction();
        };

        errorWindow.WidthSize = 150;
        errorWindow.HeightSize = 200;

        App.Instance.ShowPopupWindow(errorWindow);
    }

    /// <summary>
    /// Encrypts one file's JSON, stores its hash in hashDic, and puts the encrypted text into both
    /// the save buffer and the cloud payload. SaveAllData must have created dataForSaveDic first.
    /// </summary>
    private static void setSaveData(eFile type, string data)
    {
        Dictionary<Encryption.ENCODEKEY, string> encodeDic = Encryption.Encrypt.EncodeEncryptPKCS7Padding(data, addressDic[type][0], addressDic[type][1]);        
        hashDic[type.ToString()] = encodeDic[Encryption.ENCODEKEY.Hash];
        dataForSaveDic.Add(type, encodeDic[Encryption.ENCODEKEY.Content]);
        dataForCloudDic[type.ToString()] = encodeDic[Encryption.ENCODEKEY.Content];
    }

    /// <summary>
    /// Copies the current main save files into a backup slot and writes BaseInfo.data with the
    /// local time. It returns false only when an existing file is empty; missing files pass the
    /// check, and a copy that throws is passed over.
    /// </summary>
    private static bool makeBackup(int slot, long gold, long gem, int accountLv)
    {
        string baseFolder = PhoneInfo.GetBackupSavePath(slot);        
        {
            bool isComplete = true;
            foreach (eFile type in Enum.GetValues(typeof(eFile)))
            {
                if (File.Exists(PhoneInfo.GetSavePath(type)))
                {
                    string encStr = File.ReadAllText(PhoneInfo.GetSavePath(type));
                    if (string.IsNullOrEmpty(encStr))
                    {
                        isComplete = false;
                        break;
                    }
                }
            }

            if (!isComplete)
            {
                return false;
            }
        }
        
        foreach (eFile type in Enum.GetValues(typeof(eFile)))
        {
            try
            {
                string fileName = string.Format("{0}.data", type.ToString());
                File.Copy(PhoneInfo.GetSavePath(type), Path.Combine(baseFolder, fileName), true);
            }
            catch
            { }
        }

        string[] newSaveStr = new string[1];
        // getBackupSlots parses this time back to order the slots.
        newSaveStr[0] = App.Instance.CurrentTime.ToLocalTime().ToString();

        string baseInfoPath = Path.Combine(baseFolder, "BaseInfo.data");
        File.WriteAllLines(baseInfoPath, newSaveStr);

        return true;        
    }

    /// <summary>
    /// Advances through slots 0 to 9 and wraps: -1 becomes 0, and 9 becomes 0.
    /// </summary>
    private void addBackupSlot()
    {
        this.BackupSlot++;
        this.BackupSlot = (this.BackupSlot > 9) ? 0 : this.BackupSlot;
    }

    /// <summary>
    /// Dumps the raw encrypted text of every readable main save file to the emergency path, as one
    /// JSON object keyed by file name. Unreadable files are left out and a write exception is
    /// swallowed; the path is returned either way.
    /// </summary>
    private static string makeEmergencyBackup()
    {
        string backupPath = PhoneInfo.GetEmergencyBackupSavePath();        
        Dictionary<eFile, string> dataDic = new Dictionary<eFile, string>();
        foreach (eFile type in Enum.GetValues(typeof(eFile)))
        {
            string encStr = null;
            try
            {
                encStr = File.ReadAllText(PhoneInfo.GetSavePath(type));
                dataDic.Add(type, encStr);
            }
            catch
            { }
        }
        
        try
        {
            string saveMsg = Json.Serialize(dataDic);
            File.WriteAllText(backupPath, saveMsg);
        }
        catch
        { }

        return backupPath;
    }
#endregion

#region Popup

    /// <summary>
    /// Asks what to do when the save belongs to another account or device; DiffGuest uses other
    /// wording. The left button quits, the middle one opens help, and the right one discards the
    /// profile for a fresh one. Back opens the exit window with a callback that shows this popup
    /// again.
    /// </summary>
    private void ShowNewGamePopup(bool isDiffGuest)
    {
        App.Instance.BlockerNoIndicator.SetActive(true);

        string title = App.Instance.Lang.Word(89000010);
        string content = App.Instance.Lang.Word(89000012);

        if (isDiffGuest)
        {
            title = App.Instance.Lang.Word(89000000);
            content = App.Instance.Lang.Word(89000013);
        }

        UIWindowInfo errorWindow = new UIWindowInfo();
        errorWindow.Title = title;
        errorWindow.Content = content;

        errorWindow.LBttnText = App.Instance.Lang.Word(90000003);
        errorWindow.LBActive = true;
        errorWindow.LBttnAction = delegate ()
        {
            Application.Quit();
        };

        errorWindow.UseMargin = true;

        errorWindow.MBActive = true;
        errorWindow.MBttnText = App.Instance.Lang.Word(600200);
        errorWindow.MBttnAction = delegate ()
        {
            if (PhoneInfo.Language == eLang.KR)
            {
                Application.OpenURL("https://help.example/hc/ko");
            }
            else
            {
                Application.OpenURL("https://help.example/hc/en-us");
            }
        };

        errorWindow.RBActive = true;
        errorWindow.RBttnText = App.Instance.Lang.Word(600054);
        errorWindow.RBttnAction = delegate ()
        {
            App.Instance.BlockerNoIndicator.SetActive(false);
            SetUserToNewPlayer();
        };

        errorWindow.BackAction = delegate ()
        {
            App.Instance.ShowGameExitWindow(delegate
            {
                ShowNewGamePopup(isDiffGuest);
            }, false);
        };

        errorWindow.WidthSize = 150;
        errorWindow.HeightSize = 150;

        App.Instance.ShowPopupWindow(errorWindow);
    }

    /// <summary>
    /// Offers the same choices as ShowNewGamePopup for a save that cannot be loaded, with the error
    /// code in the title.
    /// </summary>
    private void ShowFileErrorPopup(int errorType)
    {
        App.Instance.BlockerNoIndicator.SetActive(true);

        UIWindowInfo errorWindow = new UIWindowInfo();
        errorWindow.Title = App.Instance.Lang.Word(89000000) + " ECode : " + errorType;
        errorWindow.Content = App.Instance.Lang.Word(89000020);

        errorWindow.LBttnText = App.Instance.Lang.Word(90000003);
        errorWindow.LBActive = true;
        errorWindow.LBttnAction = delegate ()
        {
            Application.Quit();
        };

        errorWindow.UseMargin = true;

        errorWindow.MBActive = true;
        errorWindow.MBttnText = App.Instance.Lang.Word(600200);
        errorWindow.MBttnAction = delegate ()
        {
            if (PhoneInfo.Language == eLang.KR)
            {
                Application.OpenURL("https://help.example/hc/ko");
            }
            else
            {
                Application.OpenURL("https://help.example/hc/en-us");
            }
        };

        errorWindow.RBActive = true;
        errorWindow.RBttnText = App.Instance.Lang.Word(600054);
        errorWindow.RBttnAction = delegate ()
        {
            App.Instance.BlockerNoIndicator.SetActive(false);
            SetUserToNewPlayer();
        };

        errorWindow.BackAction = delegate ()
        {
            App.Instance.ShowGameExitWindow(delegate
            {
                ShowFileErrorPopup(errorType);
            }, false);
        };

        errorWindow.WidthSize = 150;
        errorWindow.HeightSize = 150;

        App.Instance.ShowPopupWindow(errorWindow);
    }

    /// <summary>
    /// Tells the user a backup was loaded, giving the date of the last save access and the date of
    /// the backup. Confirming advances the backup slot and runs DataModifyByUpdate, which finishes
    /// the load.
    /// </summary>
    private void ShowLoadedBackupPopup(string lastDate, string backupDate)
    {
        App.Instance.BlockerNoIndicator.SetActive(true);

        UIWindowInfo errorWindow = new UIWindowInfo();
        errorWindow.Title = App.Instance.Lang.Word(89000000) + " ECode : 100";
        errorWindow.Content = string.Format(App.Instance.Lang.Word(89000100), lastDate, backupDate);

        errorWindow.LBttnText = App.Instance.Lang.Word(90000003);
        errorWindow.LBActive = true;
        errorWindow.LBttnAction = delegate ()
        {
            Application.Quit();
        };

        errorWindow.UseMargin = true;

        errorWindow.MBActive = true;
        errorWindow.MBttnText = App.Instance.Lang.Word(600200);
        errorWindow.MBttnAction = delegate ()
        {
            if (PhoneInfo.Language == eLang.KR)
            {
                Application.OpenURL("https://help.example/hc/ko");
            }
            else
            {
                Application.OpenURL("https://help.example/hc/en-us");
            }
        };

        errorWindow.RBActive = true;
        errorWindow.RBttnText = App.Instance.Lang.Word(90004);
        errorWindow.RBttnAction = delegate ()
        {
            App.Instance.BlockerNoIndicator.SetActive(false);
            this.addBackupSlot();
            this.DataModifyByUpdate();
        };

        errorWindow.BackAction = delegate ()
        {
            App.Instance.ShowGameExitWindow(delegate
            {
                ShowLoadedBackupPopup(lastDate, backupDate);
            }, false);
        };

        errorWindow.WidthSize = 150;
        errorWindow.HeightSize = 180;

        App.Instance.ShowPopupWindow(errorWindow);
    }

    /// <summary>
    /// Parses the cloud text and, if it is valid, shows the local and cloud summaries side by side.
    /// Choosing the cloud copy replaces and saves the local profile, clears the cloud copy and then
    /// asks the user to quit. Choosing local just closes the window. Invalid cloud text shows an
    /// error popup.
    /// </summary>
    public void LoadUserPropertyFromCloud(string dataFromCloud)
    {
        bool isNormalProcess = SetLoadData(dataFromCloud);

        App app = App.Instance;
        app.Blocker.SetActive(true);

        if (isNormalProcess)
        {
            UIWindowForCloud window = app.SelectDataWindow;
            window.ServerInfo.text = string.Format(app.Lang.Word(90091041), dataForCloudDic["Device"], DateTime.Parse(dataForCloudDic["DateTime"]), dataForCloudDic["Level"]);
            window.ServerGold.text = string.Format("{0:#,##0}", Convert.ToInt64(dataForCloudDic["Gold"]));
            window.ServerCandy.text = string.Format("{0:#,##0}", Convert.ToInt64(dataForCloudDic["Candy"]));

            window.LocalInfo.text = string.Format(app.Lang.Word(90091041), PhoneInfo.Model, LastSavedTime, AccountLevel);
            window.LocalGold.text = string.Format("{0:#,##0}", Gold.Value);
            window.LocalCandy.text = string.Format("{0:#,##0}", Gem.Value);

            // Both click subscriptions go in this list so that either button disposes both; First
            // makes each one fire at most once.
            List<IDisposable> disposer = new List<IDisposable>();
            app.FadeInWindow(window.gameObject, 16f, true).Subscribe(_ =>
            {
                disposer.Add(window.SelectServer.OnClickAsObservable().First().Subscribe(s =>
                {
                    UserProperty.LoadType resultLoadType = LoadAllUserDataCloud();
                    if (resultLoadType == LoadType.Player)
                    {                        
                        SaveAllData();

                        setCloudDataToEmpty(delegate
                        {
                            app.RequestWaitBackkey++;
                            app.ShowOneButtonPopup(app.Lang.Word(90091011)
                                , app.Lang.Word(90091012), app.Lang.Word(90000003), delegate
                                {
                                    Application.Quit();
                                });
                        });
                    }
                    else
                    {
                        app.ShowOneButtonPopup(app.Lang.Word(90091020), app.Lang.Word(90091031), app.Lang.Word(90004), delegate
                        {
                            App.Instance.Blocker.SetActive(false);
                        });
                    }

                    for (int i = 0; i < disposer.Count; i++)
                    {
                        disposer[i].Dispose();
                    }

                    window.gameObject.SetActive(false);
                }));

                disposer.Add(window.SelectLocal.OnClickAsObservable().First().Subscribe(s =>
                {
                    app.Blocker.SetActive(false);

                    for (int i = 0; i < disposer.Count; i++)
                    {
                        disposer[i].Dispose();
                    }

                    window.gameObject.SetActive(false);
                }));
            });
        }
        else
        {
            app.ShowOneButtonPopup(app.Lang.Word(90091020), app.Lang.Word(90091031), app.Lang.Word(90004), delegate
            {
                App.Instance.Blocker.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Overwrites the cloud value with Empty and syncs. A temporary GameObject checks every frame
    /// whether either callback has fired, then runs onComplete and destroys itself.
    /// </summary>
    private void setCloudDataToEmpty(Action onComplete)
    {
        bool isFinished = false;

        App.Instance.CloudSaveMgr.SetSynchroniseCallback(
            delegate (bool isSuccess)
            {
                isFinished = true;
            },
            delegate (VoxelBusters.NativePlugins.eCloudDataStoreValueChangeReason errorCode, string msg)
            {
                isFinished = true;
            }
        );

        App.Instance.CloudSaveMgr.SetString("Empty");
        App.Instance.CloudSaveMgr.SynchroniseManually();

        GameObject waitObj = new GameObject("Wait Upload UI");
        waitObj.UpdateAsObservable().Subscribe(_ =>
        {
            if (isFinished)
            {
                onComplete();
                UnityEngine.Object.Destroy(waitObj);
            }
        });
    }

    /// <summary>
    /// Shows the refund notice for showVer, in English when the language has no entry. If there is
    /// no text for that version, onOkay runs at once, with no popup and no change to the counter.
    /// </summary>
    private void showUpdateGuideWindow(Action onOkay, string showVer, int amount)
    {
        eLang systemLanguage = PhoneInfo.Language;

        if (!this.updateGuideString.ContainsKey(systemLanguage))
        {
            systemLanguage = eLang.EN;
        }

        if (!this.updateGuideString[systemLanguage].ContainsKey(showVer))
        {
            onOkay();
            return;
        }
        
        UIWindowInfo noticeWindow = new UIWindowInfo();
        noticeWindow.Title = this.updateGuideString[systemLanguage][showVer][0];
        noticeWindow.Content = this.updateGuideString[systemLanguage][showVer][1];

        noticeWindow.LBActive = false;

        noticeWindow.UseMargin = false;

        noticeWindow.MBActive = false;

        noticeWindow.RBActive = true;
        noticeWindow.RBttnText = App.Instance.Lang.Word(90004);
        noticeWindow.RBttnAction = delegate()
        {
            onOkay();
        };

        noticeWindow.BackAction = delegate ()
        {
            noticeWindow.RBttnAction();
        };

        noticeWindow.WidthSize = 150;
        noticeWindow.HeightSize = 105;

        // Counted before the popup is shown; onOkay in DataModifyByUpdate takes it back off.
        queueUpdataPopupCount++;
        App.Instance.ShowPopupWindow(noticeWindow);
    }

#endregion

    public bool AllowADBanner
    {
        get { return !removeTopAD; }
        set { removeTopAD = !value; }
    }

    /// <summary>
    /// True once loading, including any refund notices, is done. SetUserToNewPlayer and
    /// DataModifyByUpdate set it.
    /// </summary>
    public bool IsLoadProcessFinished
    {
        get;
        set;
    }

    /// <summary>
    /// Replaces every collection with a new one seeded from game data and enums. Levels and
    /// counters start at 0, traits at NoTrait, cooldowns at a fixed 2017 date, showdown dates at
    /// MinValue and quests 901 to 910 at None. Scalar fields such as EXP, AccountLevel and
    /// zombieSerial are not touched.
    /// </summary>
    public void InitializeUserProperty()
    {
        ZombieList = new List<ZombieLobbyData>();
        ZombieLevelDic = new Dictionary<int, int>();
        ZombieTraitDic = new Dictionary<int, eTraitType>();
        ZombieTraitLockDic = new Dictionary<int, bool>();
        BattleLevelDic = new Dictionary<eBattleFirmType, int>();
        ProductLevelDic = new Dictionary<eProductFirmType, int>();
        AchievementStatusDic = new Dictionary<eAchieveItem, long>();
        CoolTimeDic = new Dictionary<eCoolTime, DateTime>();
        InventionLevelDic = new Dictionary<eInvention, int>();
        InventionDateDic = new Dictionary<eInvention, DateTime>();
        ZombieMakeCountDic = new Dictionary<int, long>();
        LibZomLvRewardAcceptDic = new Dictionary<int, int>();
        LibZomSetRewardAcceptDic = new Dictionary<int, bool>();
        LibMonKillRewardAcceptDic = new Dictionary<int, long>();
        MonsterKillCountDic = new Dictionary<int, long>();
        ShowdownClearDateDic = new Dictionary<int, DateTime>();
        Dispatch = new DispatchInfo();
        Gold = new SimpleLongEncrypt();
        Gem = new SimpleLongEncrypt();
        QuestStates = new Dictionary<int, int>();

        foreach (int key in App.Instance.GameData.ZombieDic.Keys)
        {
            ZombieLevelDic.Add(key, 0);
            ZombieTraitDic.Add(key, eTraitType.NoTrait);
            ZombieTraitLockDic.Add(key, false);
        }

        foreach (eBattleFirmType type in Enum.GetValues(typeof(eBattleFirmType)))
        {
            BattleLevelDic.Add(type, 0);
        }

        foreach (eProductFirmType type in Enum.GetValues(typeof(eProductFirmType)))
        {
            ProductLevelDic.Add(type, 0);
        }

        foreach (eAchieveItem type in Enum.GetValues(typeof(eAchieveItem)))
        {
            AchievementStatusDic.Add(type, 0);
        }

        foreach (eCoolTime type in Enum.GetValues(typeof(eCoolTime)))
        {
            CoolTimeDic.Add(type, new DateTime(2017, 10, 1, 00, 00, 00));
        }

        foreach (eInvention type in Enum.GetValues(typeof(eInvention)))
        {
            InventionLevelDic.Add(type, 0);
            InventionDateDic.Add(type, DateTime.MinValue);
        }

        foreach (int index in App.Instance.GameData.ZombieDic.Keys)
        {
            ZombieMakeCountDic.Add(index, 0);
            LibZomLvRewardAcceptDic.Add(index, 0);

            if ((index - 100) % 5 == 0)
            {
                LibZomSetRewardAcceptDic.Add(index, false);
            }
        }

        foreach (int index in App.Instance.GameData.MonsterDic.Keys)
        {
            if (index == 0)
                continue;

            LibMonKillRewardAcceptDic.Add(index, 0);
            MonsterKillCountDic.Add(index, 0);
        }
              
        Dictionary<int, StageInfoLevelDB> showdownDic = App.Instance.GameData.ShowdownDic;
        foreach (int stageID in showdownDic.Keys)
        {
            if (stageID % 10 != 1)
                continue;

            ShowdownClearDateDic.Add(stageID, DateTime.MinValue);
        }

        for(int questID=901; questID<911; questID++)
        {
            QuestStates.Add(questID, (int)eQuestState.None);
        }
    }

    /// <summary>
    /// Entry point for loading at startup. It classifies the save through the Version file, then
    /// loads it, starts fresh or asks the user. A FileError at any step tries the newest backup; if
    /// that also fails, it writes an emergency dump and shows the error popup with the last code.
    /// </summary>
    public void LoadUserProperty()
    {
        int fileErrorCode = 0;
        LoadType loadType = LoadType.FileError;

        string pathVersion = getBaseSavefilePath(eFile.Version);
        // Read before getLoadData opens the file; it is shown as the last-play date if a backup
        // gets loaded.
        DateTime lastAccessTime = System.IO.File.GetLastAccessTime(pathVersion);
        string decDataVersion = getLoadData(pathVersion, eFile.Version, out fileErrorCode);

        // Code 1 means the Version file does not exist. getLoadData then returns null, which
        // LoadVersionData treats as a brand-new player or guest. Codes 2 and above leave loadType
        // at FileError and lead to the backup path.
        if (fileErrorCode < 2)
        {
            loadType = LoadVersionData(decDataVersion);

            if (loadType == LoadType.FileError)
            {
                fileErrorCode = 40;
            }
        }

        if (loadType == LoadType.Player || loadType == LoadType.Offline)
        {
            fileErrorCode = 0;
            LoadAllUserDataLocal(false, out fileErrorCode);

            if (fileErrorCode == 0)
            {
                // Runs before DataModifyByUpdate because the 1.0.39 refund reads MaxGradeZombieID.
                checkMaxGradeZombie();
                DataModifyByUpdate();
            }
            else
            {
                // Any file problem in the main folder is reported as 41 and falls through to the
                // backup path.
                fileErrorCode = 41;
                loadType = LoadType.FileError;
            }
        }
        else if (loadType == LoadType.NewPlayer || loadType == LoadType.NewGuest)
        {
            SetUserToNewPlayer();
        }
        else if (loadType == LoadType.DiffPlayer || loadType == LoadType.DiffGuest)
        {
            bool isDiffGuest = (loadType == LoadType.DiffGuest);
            // Loading waits for the user's choice in the popup; IsLoadProcessFinished stays false
            // until then.
            ShowNewGamePopup(isDiffGuest);
        }

        if (loadType == LoadType.FileError)
        {
            DateTime backupTime = System.DateTime.MinValue;
            // Success is reported as 100.
            getLoadRecentBackup(out fileErrorCode, out backupTime);
            if (fileErrorCode == 100)
            {
                loadType = LoadType.LoadedBackup;
                checkMaxGradeZombie();
                ShowLoadedBackupPopup(lastAccessTime.ToString(), backupTime.ToString());
            }
        }

        if (loadType == LoadType.FileError)
        {
            makeEmergencyBackup();

            ShowFileErrorPopup(fileErrorCode);
        }
    }

    /// <summary>
    /// Starts a fresh profile. The new-player load fills the defaults and the identity, Tutorial
    /// goes back to -1, and the load is marked finished.
    /// </summary>
    private void SetUserToNewPlayer()
    {
        // Reset first: a failed load may have left its zombies in ZombieList.
        InitializeUserProperty();
        int fileErrorCode = 0;
        LoadAllUserDataLocal(true, out fileErrorCode);
        Tutorial = -1;
        checkMaxGradeZombie();
        IsLoadProcessFinished = true;
    }

    /// <summary>
    /// Grants Gem refunds to saves written by older versions and shows one notice per refund. The
    /// sections are not exclusive: a 1.0.0 save has revision 0, so it also passes through the 22,
    /// 32 and 38 sections. Loading finishes at once when nothing is granted; otherwise it finishes
    /// when the last notice is dismissed.
    /// </summary>
    public void DataModifyByUpdate()
    {
        Action onOkay = delegate()
        {
            queueUpdataPopupCount--;
            if (queueUpdataPopupCount == 0)
            {
                IsLoadProcessFinished = true;
                LoadedSaveSystemVersion = Application.version;
            }
        };

        string[] lastVerStr = LoadedSaveSystemVersion.Split('.');
        // E.g. 1.0.32 gives 32.
        int lastVerRevision = Convert.ToInt32(lastVerStr[2]);

        bool isContainUpdatedData = false;

        #region 1.0.0
        if (LoadedSaveSystemVersion == "1.0.0")
        {
            int refundGem1000 = 0;
            
            int[] ProdUpTimeCost = LiveUpdateReward.RefundProductAuto1220;
            
            if (this.ProductLevelDic[eProductFirmType.AutoProductTime] > 0)
            {
                int currentLv = this.ProductLevelDic[eProductFirmType.AutoProductTime];
                int totalCost = 0;
                // Sums the table entries from 0 through the current level; level 2 adds entries 0,
                // 1 and 2.
                for (int i=0; i<currentLv+1; i++)
                {
                    totalCost += ProdUpTimeCost[i];
                }
                refundGem1000 += totalCost;
            }
            
            if (this.ProductLevelDic[eProductFirmType.AutoCompositeTime] > 0)
            {
                int currentLv = this.ProductLevelDic[eProductFirmType.AutoCompositeTime];
                int totalCost = 0;
                for (int i = 0; i < currentLv+1; i++)
                {
                    totalCost += ProdUpTimeCost[i];
                }
                refundGem1000 += totalCost;
            }

            if (this.BattleLevelDic[eBattleFirmType.ReduceAutoAttackGem] > 0)
            {                
                int currentLv = this.BattleLevelDic[eBattleFirmType.ReduceAutoAttackGem];
                int totalCost = 0;

                // Up to level 37 each level adds 90, except steps 35 and 36, which add 60 and 30;
                // level 3 gives 270 and level 37 gives 3240.
                if (currentLv <= (37))
                {
                    for (int i = 0; i < currentLv; i++)
                    {
                        if (i == (3 * 12 - 1))
                        {
                            totalCost += 60;
                        }
                        else if (i == (3 * 12))
                        {
                            totalCost += 30;
                        }
                        else
                        {
                            totalCost += 90;
                        }
                    }
                }
                else
                {
                    // Above 37 it starts at 3150 and, for each level from 38 up, subtracts 30 per
                    // level above 37, capped at 390, with 450 at 74 and 910 at 75. Level 38 gives
                    // 3120 and level 39 gives 3060.
                    totalCost += 3150;
    
                    for(int i=(3*12+2); i < (currentLv+1); i++)
                    {
                        int plusCash = (i - (3 * 12 + 1)) * 30;
                        plusCash = (plusCash > (30 * 13)) ? 30 * 13 : plusCash;

                        if (i == (6 * 12 + 2))
                        {
                            plusCash = 30 * 15;
                        }
                        else if (i == (6*12+3))
                        {
                            plusCash = 910;
                        }

                        totalCost -= plusCash;
                    }
                }

                refundGem1000 += totalCost;
            }

            if (refundGem1000 > 0)
            {
                isContainUpdatedData = true;
                this.Gem.Value += refundGem1000;
                showUpdateGuideWindow(onOkay, LoadedSaveSystemVersion, refundGem1000);
            }
        }
        #endregion
        #region 1.0.18

        if (lastVerRevision <= 22) {
            // Any playtime achievement value above 20160 is lowered to 20160.
            if (this.AchievementStatusDic[eAchieveItem.PlayTime_A] > 20160)
            {
                this.AchievementStatusDic[eAchieveItem.PlayTime_A] = 20160;
            }
            if (this.AchievementStatusDic[eAchieveItem.PlayTime_B] > 20160)
            {
                this.AchievementStatusDic[eAchieveItem.PlayTime_B] = 20160;
            }
            if (this.AchievementStatusDic[eAchieveItem.PlayTime_C] > 20160)
            {
                this.AchievementStatusDic[eAchieveItem.PlayTime_C] = 20160;
            }
        }
        #endregion

        #region 1.0.32
        if (lastVerRevision <= 32) {
            int refundGem1032 = 0;

            // The inventory refund applies only above level 19, and it then sums the entries from
            // 0 through the level.
            if(this.ProductLevelDic[eProductFirmType.MaxZombieInven] > 19)
            {
                int[] MaxZomInventoryUpgradeCost = LiveUpdateReward.RefundLobbyUpgrade1032;

                int currentLv = this.ProductLevelDic[eProductFirmType.MaxZombieInven];
                int totalCost = 0;
                for (int i = 0; i < currentLv + 1; i++)
                {
                    totalCost += MaxZomInventoryUpgradeCost[i];
                }
                refundGem1032 += totalCost;
            }

            if (this.ProductLevelDic[eProductFirmType.UpgradeChance] > 0)
            {
                int[] UpgradeChanceUpgradeCost = LiveUpdateReward.RefundUpgradeChance1032;

                int currentLv = this.ProductLevelDic[eProductFirmType.UpgradeChance];
                int totalCost = 0;
                for (int i = 0; i < currentLv + 1; i++)
                {
                    totalCost += UpgradeChanceUpgradeCost[i];
                }
                refundGem1032 += totalCost;
            }

            if(refundGem1032 > 0)
            {
                isContainUpdatedData = true;
                this.Gem.Value += refundGem1032;
                showUpdateGuideWindow(onOkay, "1.0.0", refundGem1032);
            }
        }
        #endregion

        #region 1.0.39

        if (lastVerRevision <= 38)
        {
            int refundGem1039 = 0;

            if (ProductLevelDic[eProductFirmType.DeadlyMachineUpgrade] > 0)
            {
                int[] DeadlyMachineUpgradeTotalRefund = LiveUpdateReward.RefundDeadlyMachineUpgrade1039;

                int currentLv = ProductLevelDic[eProductFirmType.DeadlyMachineUpgrade];                
                // These tables hold the whole refund for each level, so only one entry is read,
                // e.g. index 3 for level 3.
                refundGem1039 += DeadlyMachineUpgradeTotalRefund[currentLv];
            }

            if (ProductLevelDic[eProductFirmType.UpgradeChance] > 0)
            {
                int[] UpgradeChanceTotalRefund = LiveUpdateReward.RefundUpgradeChance1039;

                int currentLv = ProductLevelDic[eProductFirmType.UpgradeChance];
                refundGem1039 += UpgradeChanceTotalRefund[currentLv];
            }


            int refundProdSettingExp = 0;
            int invenSoulCount = 0;
            foreach (var inventItem in InventionLevelDic)
            {
                int curLevel = inventItem.Value;
                invenSoulCount += curLevel;
            }            
            // 200 per invention level across all inventions; levels of 2 and 3 give 1000.
            refundProdSettingExp = invenSoulCount * 200;          
            refundGem1039 += refundProdSettingExp;

            int refundQuest1 = 0;
            foreach (var quest in QuestStates)
            {
                // Each cleared quest gives 200, and quest 910 gives 300.
                if (quest.Value == (int)eQuestState.Clear)
                {
                    if(quest.Key == 910)
                    {
                        refundQuest1 += 300;
                    }
                    else
                    {
                        refundQuest1 += 200;
                    }
                }
            }            
            refundGem1039 += refundQuest1;

            if (MaxGradeZombieID > 101)
            {
                int[] ComposiReward = LiveUpdateReward.RefundFirstCompositeZombieReward1039;

                // Indexed by grade above 100, so grade 105 reads entry 5.
                int curZomDex = MaxGradeZombieID - 100;
                refundGem1039 += ComposiReward[curZomDex];
            }

            int refundHintCollec = 0;
            foreach (var libSetItem in LibZomSetRewardAcceptDic)
            {
                if (libSetItem.Value)
                {
                    // Indexed by the zombie ID itself.
                    int sumZomDex = LiveUpdateReward.RefundZombieSetReward1039[libSetItem.Key];
                    refundHintCollec += sumZomDex;
                }
            }
            
            refundGem1039 += refundHintCollec;

            int refundHintLib = 0;
            foreach (var libLvItem in LibZomLvRewardAcceptDic)
            {
                // Per full 100 of the stored value: 500 for IDs 146 and up, else 100. A value of
                // 250 on ID 150 gives 1000.
                int reward = ((libLvItem.Key >= 146) ? 500 : 100);
                int rewardCount = libLvItem.Value / 100;
                int totalReward = rewardCount * reward;
                refundHintLib += totalReward;
            }
            
            refundGem1039 += refundHintLib;

            if (refundGem1039 > 0)
            {
                isContainUpdatedData = true;
                this.Gem.Value += refundGem1039;
                showUpdateGuideWindow(onOkay, "1.0.0", refundGem1039);
            }
        }

        #endregion

        if (!isContainUpdatedData)
        {
            IsLoadProcessFinished = true;
            LoadedSaveSystemVersion = Application.version;
        }
    }

    /// <summary>
    /// Turns elapsed time plus the running NewbieTimer into whole stack units of NewbieProductTime
    /// seconds, capped at MaxZombieStackCount, and negative durations count as zero. Example: with
    /// 60-second units, a timer of 30 and 170 seconds give 3 units; the timer resets to 0 and the
    /// leftover 20 seconds are dropped. With no whole unit, the timer is left as is.
    /// </summary>
    public void AddNewbieStack(TimeSpan duration)
    {
        float timeCost = App.Instance.GameData.NewbieProductTime;
        int maxStackCount = App.Instance.GameData.MaxZombieStackCount;

        if (duration <= TimeSpan.Zero)
        {
            duration = TimeSpan.Zero;
        }

        int plusAmount = (int)((duration.TotalSeconds + this.NewbieTimer) / (timeCost));
        plusAmount = (plusAmount < 0) ? 0 : plusAmount;

        int sum = this.NewbieStackCount + plusAmount;
        this.NewbieStackCount = (sum > maxStackCount) ? maxStackCount : sum;
        this.NewbieTimer = (plusAmount > 0) ? 0 : this.NewbieTimer;
    }

    /// <summary>
    /// Gives the new zombie the next serial and appends it to ZombieList.
    /// </summary>
    public ZombieLobbyData AddZombie(int id)
    {
        zombieSerial++;
        ZombieLobbyData newbieZom = new ZombieLobbyData(id, zombieSerial);
        ZombieList.Add(newbieZom);

        return newbieZom;
    }

    /// <summary>
    /// Removes the first zombie with this serial; nothing happens if no zombie has it.
    /// </summary>
    public void RemoveZombie(long _serial)
    {
        for (int i = 0; i < this.ZombieList.Count; i++)
        {
            if (this.ZombieList[i].Serial == _serial)
            {
                ZombieList.Remove(ZombieList[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Raises MaxGradeZombieID to the highest ID in ZombieList; it never lowers it.
    /// </summary>
    private void checkMaxGradeZombie()
    {
        for (int i = 0; i < ZombieList.Count; i++)
        {
            if (ZombieList[i].ID > MaxGradeZombieID)
                MaxGradeZombieID = ZombieList[i].ID;
        }
    }

    public int GetActiveInventionCount()
    {
        int inventonCount = 0;
        foreach (eInvention invent in this.InventionLevelDic.Keys)
        {
            if (this.InventionLevelDic[invent] > 0)
            {
                ++inventonCount;
            }
        }

        return inventonCount;
    }

    /// <summary>
    /// Highest monster ID from 2000 to 3000 with at least one kill, or 0 if there is none.
    /// </summary>
    public int GetKnownMaxMonsterID()
    {
        int maxMonsterID = 0;
        var libMonList = MonsterKillCountDic;
        foreach (int key in libMonList.Keys)
        {
            if (key < 2000)
                continue;

            if (key > 3000)
                continue;

            if (libMonList[key] > 0 && (maxMonsterID < key))
            {
                maxMonsterID = key;
            }
        }
        return maxMonsterID;
    }

    /// <summary>
    /// Same as setting AllowADBanner to false.
    /// </summary>
    public void SetRemoveBanner()
    {
        removeTopAD = true;
    }

    /// <summary>
    /// Same as setting AllowADBanner to true.
    /// </summary>
    public void SetRestoreBanner()
    {
        removeTopAD = false;
    }
}
