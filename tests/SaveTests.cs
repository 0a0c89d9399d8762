using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Encryption;
using MiniJSON;
using UnityEngine;
using Xunit;

/// <summary>
/// Saving and loading the player's progress: the round trip, the hash and ownership checks,
/// the backups and the cloud copy.
/// </summary>
public class SaveTests
{
    static App app { get { return GameHost.App; } }
    static UIWindowElement popup { get { return app.UIPopupWindow; } }

    // what a save must keep: gold, gems, zombies, levels and cool-downs
    static string progress(UserProperty up)
    {
        return string.Join("|", up.Gold.Value, up.Gem.Value,
            string.Join(",", up.ZombieList.Select(z => z.ID + ":" + z.Serial)),
            string.Join(",", up.ZombieLevelDic.Values), string.Join(",", up.ProductLevelDic.Values),
            string.Join(",", up.CoolTimeDic.Values));
    }

    // boots on the save folder and runs until the load shows a popup
    static void bootToPopup(string dir)
    {
        GameHost.Start(dir);
        Assert.True(GameHost.WaitFor(() => popup.gameObject.activeSelf, 10f), "the load showed no popup");
    }

    // rewrites a save file with the game's own key pair
    static void rewrite(eFile file, Func<string, string> change)
    {
        string path = PhoneInfo.GetSavePath(file), k = file.ToString().ToUpper() + "_KEY_";
        string json = Encrypt.DecryptAESPKCS7Padding(File.ReadAllText(path), k + 1, k + 2, false);
        File.WriteAllText(path, Encrypt.EncodeEncryptPKCS7Padding(change(json), k + 1, k + 2)[ENCODEKEY.Content]);
    }

    // a new player in the lobby with one newbie produced; returns the save folder
    static string lobbyWithANewbie()
    {
        string dir = GameHost.NewDataDir();
        GameHost.ToLobby(dir);
        StandIn.Click("NewbieButton");
        StandIn.Wait(1);
        return dir;
    }

    [Fact]
    public void SavedProgressComesBackOnTheNextStart()
    {
        string dir = lobbyWithANewbie();
        var up = app.UserProperty;
        up.AddZombie(102);
        up.ZombieLevelDic[101] = 5;
        up.ProductLevelDic[eProductFirmType.UpgradeChance] = 1;
        up.CoolTimeDic[eCoolTime.ADGoldBuff] = app.CurrentTime.AddMinutes(5);
        string saved = progress(up);

        StandIn.Key(KeyCode.Escape); // the lobby's exit window: Quit saves first
        Assert.True(StandIn.Click("LButton") && StandIn.QuitRequested);

        GameHost.Boot(dir);
        Assert.Equal(saved, progress(app.UserProperty));
    }

    [Fact]
    public void ChangedDataFileIsRefusedByItsHashAndTheNewestBackupLoads()
    {
        string dir = GameHost.NewDataDir();
        GameHost.ToLobby(dir);
        var up = app.UserProperty;
        up.SaveAllData();
        string first = progress(up);
        up.LastBackupedTime = up.LastBackupedTime.AddMinutes(-5); // five minutes on: the next save backs this one up
        up.Gold.Value += 1000;
        up.SaveAllData();
        rewrite(eFile.Property, json => json.Replace("\"Gold\":", "\"Gold\":9"));

        bootToPopup(dir);
        Assert.EndsWith("ECode : 100", popup.Title.text);
        Assert.Equal(first, progress(app.UserProperty));
        StandIn.Click("RButton");
        Assert.True(GameHost.WaitFor(() => StandIn.Find("StartButton") != null, 10f));
    }

    [Fact]
    public void SaveOfAnOlderVersionGetsItsRefundOnce()
    {
        string dir = GameHost.NewDataDir();
        GameHost.ToLobby(dir);
        var up = app.UserProperty;
        up.ProductLevelDic[eProductFirmType.UpgradeChance] = 1;
        up.SaveAllData();
        long gem = up.Gem.Value;
        rewrite(eFile.Version, json => json.Replace("_v39", "_v38").Replace("1.0.39", "1.0.38"));

        bootToPopup(dir); // the update notice
        Assert.Equal(gem + app.GameData.UpgradeChanceDic[1].GemCost, app.UserProperty.Gem.Value);
        StandIn.Click("RButton");
        Assert.True(GameHost.WaitFor(() => StandIn.Find("StartButton") != null, 10f));
        Assert.Equal(Application.version, app.UserProperty.LoadedSaveSystemVersion);
    }

    [Fact]
    public void SaveFromAnotherDeviceIsRefused()
    {
        string dir = GameHost.NewDataDir(), device = StandIn.DeviceId;
        GameHost.ToLobby(dir);
        app.UserProperty.Gold.Value = 12345;
        app.UserProperty.SaveAllData();
        StandIn.DeviceId = "another-device";
        try
        {
            bootToPopup(dir);
            Assert.Equal(app.Lang.Word(89000013), popup.Content.text);
            StandIn.Click("RButton"); // new game
            Assert.True(GameHost.WaitFor(() => StandIn.Find("StartButton") != null, 10f));
            Assert.NotEqual(12345, app.UserProperty.Gold.Value);
        }
        finally
        {
            StandIn.DeviceId = device;
        }
    }

    [Fact]
    public void MainSaveDamagedRightAfterTheFirstSaveGivesTheFileErrorPopup()
    {
        string dir = GameHost.NewDataDir();
        GameHost.ToLobby(dir);
        app.UserProperty.SaveAllData(); // the first backup slot gets BaseInfo.data but no save files
        File.WriteAllText(PhoneInfo.GetSavePath(eFile.Lobby), "damaged");

        bootToPopup(dir);
        Assert.Equal(app.Lang.Word(89000000) + " ECode : 403", popup.Title.text);
        Assert.Contains("damaged", File.ReadAllText(PhoneInfo.GetEmergencyBackupSavePath()));
    }

    [Fact]
    public void CloudCopyLoadsOnlyForAnOwnerAndEndsAtTheQuitPrompt()
    {
        GameHost.ToLobby();
        var up = app.UserProperty;
        up.SaveAllData();
        string cloud = up.GetSaveDataForCloud();
        long gold = up.Gold.Value;
        up.Gold.Value += 1000;

        // not signed in: an offline save is not taken from the cloud
        up.LoadUserPropertyFromCloud(cloud);
        StandIn.Wait(1);
        Assert.Equal(string.Format("{0:#,##0}", gold), app.SelectDataWindow.ServerGold.text);
        StandIn.Click("SelectServer");
        Assert.Equal(app.Lang.Word(90091020), popup.Title.text);
        Assert.Equal(gold + 1000, up.Gold.Value);
        StandIn.Click("LButton");

        // a remove-ads buyer's store vouches for the save; the stand-in cloud then fails to clear
        app.InAppMgr.SetRemoveAdsPurchaseForTest();

        // a cloud file that fails its hash check is refused, and the profile stays as it is
        var damaged = (Dictionary<string, object>)Json.Deserialize(cloud);
        damaged["Lobby"] = "damaged";
        up.LoadUserPropertyFromCloud(Json.Serialize(damaged));
        StandIn.Wait(1);
        StandIn.Click("SelectServer");
        Assert.Equal(app.Lang.Word(90091020), popup.Title.text);
        Assert.Equal(gold + 1000, up.Gold.Value);
        StandIn.Click("LButton");

        up.LoadUserPropertyFromCloud(cloud);
        StandIn.Wait(1);
        StandIn.Click("SelectServer");
        Assert.True(GameHost.WaitFor(() => popup.gameObject.activeSelf && popup.Title.text == app.Lang.Word(90091011), 2f));
        Assert.Equal(gold, up.Gold.Value);
    }

    // rewrites a save file and its hash in the Version file: the change passes the hash check
    static void rewriteHashed(eFile file, Func<string, string> change)
    {
        string oldHash = null, newHash = null;
        rewrite(file, json =>
        {
            string changed = change(json);
            oldHash = Encrypt.EncodeEncryptPKCS7Padding(json, "k", "k")[ENCODEKEY.Hash];
            newHash = Encrypt.EncodeEncryptPKCS7Padding(changed, "k", "k")[ENCODEKEY.Hash];
            return changed;
        });
        rewrite(eFile.Version, json => json.Replace(oldHash, newHash));
    }

    [Fact] // the clock check at the title
    public void SaveAheadOfTheClockHoldsTheTitleUntilTheNoticeIsClosed()
    {
        string dir = GameHost.NewDataDir();
        GameHost.Boot(dir);
        app.UserProperty.SaveAllData();
        string saved = Json.Serialize(app.UserProperty.LastSavedTime), ahead = Json.Serialize(app.CurrentTime.AddDays(1));
        rewriteHashed(eFile.Time, json => json.Replace(saved, ahead));

        bootToPopup(dir);
        Assert.Equal(app.Lang.Word(90000002), popup.Content.text);
        StandIn.Wait(6);
        Assert.Null(StandIn.Find("StartButton"));
        Assert.Equal(eErrorTime.Unknown, app.TimeErrorCode);
        StandIn.Click("RButton"); // Close
        Assert.Equal(eErrorTime.Ignored, app.TimeErrorCode);
        Assert.True(GameHost.WaitFor(() => StandIn.Find("StartButton") != null, 10f));
    }

    // GroupInfo passes its hash but lacks zombie 150's level (as after a table update): its loader
    // throws after Lobby has loaded the zombies (code 41).
    static void breakGroupInfoLoader() => rewriteHashed(eFile.GroupInfo, json => json.Replace("\"150\":", "\"999\":"));

    [Fact]
    public void BackupLoadedAfterALoaderFailureHoldsEachZombieOnce()
    {
        string dir = lobbyWithANewbie();
        var up = app.UserProperty;
        up.SaveAllData();
        string first = progress(up);
        up.LastBackupedTime = up.LastBackupedTime.AddMinutes(-5);
        up.SaveAllData();
        breakGroupInfoLoader();

        bootToPopup(dir);
        Assert.EndsWith("ECode : 100", popup.Title.text);
        Assert.Equal(first, progress(app.UserProperty));
    }

    [Fact]
    public void NewGameAfterALoaderFailureStartsWithNoZombies()
    {
        string dir = lobbyWithANewbie();
        app.UserProperty.SaveAllData();
        breakGroupInfoLoader();

        bootToPopup(dir);
        Assert.EndsWith("ECode : 403", popup.Title.text);
        Assert.True(StandIn.Click("RButton"));
        Assert.Empty(app.UserProperty.ZombieList);
    }
}
