/*
 * Checks that the tables load and drive the game's numbers: a tampered table must stop boot, and
 * parsing must not depend on the device culture. Stats, cool times, gold and time formats, and
 * language must follow the tables and the save. Most tests boot with GameHost.Boot and read the
 * App's GameData and UserProperty. bootWithTamperedTable instead edits the Monster table on disk,
 * loads it once and restores it before booting.
 */
using System;
using System.Globalization;
using System.IO;
using Encryption;
using UnityEngine;
using Xunit;

public class TablesTests
{
    // Boot with the Monster table re-encrypted after one value changed: it still decrypts, but its
    // Index hash is stale. The changed file is read once (the asset stays loaded) and put back at once.
    static App bootWithTamperedTable()
    {
        StandIn.Reset();
        StandIn.PersistentDataPath = GameHost.NewDataDir();
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Tables", "Monster.txt");
        string[] keys = ParseInfo.AddressDic[eTable.Monster];
        string shipped = File.ReadAllText(file);
        string plain = Encrypt.DecryptAESPKCS7Padding(shipped, keys[0], keys[1], false);
        // Decrypts with the table's two keys from AddressDic and changes one value in row 1001
        // from 30 to 3. It then writes back the Content entry of the re-encryption; if that text
        // were absent, the file would be rewritten unchanged.
        File.WriteAllText(file, Encrypt.EncodeEncryptPKCS7Padding(plain.Replace("\n1001;1001;30;", "\n1001;1001;3;"), keys[0], keys[1])[ENCODEKEY.Content]);
        // The finally puts the shipped file back even if the load assertion fails, so other tests
        // read the real table.
        try { Assert.NotNull(Resources.Load<TextAsset>("Tables/Monster")); }
        finally { File.WriteAllText(file, shipped); }
        StandIn.Boot("App");
        return App.Instance;
    }

    [Fact]
    public void TamperedTableStopsBootWithInvalidDataPopup()
    {
        var app = bootWithTamperedTable();
        var popup = app.UIPopupWindow;
        Assert.True(GameHost.WaitFor(() => popup.gameObject.activeSelf, 5f));
        Assert.Equal("Invalid Game Data", popup.Title.text);
        // MonsterDic stays empty, and a new GameData parsing the still-loaded asset fails as well,
        // so boot stops at the popup.
        Assert.Empty(app.GameData.MonsterDic);
        Assert.False(new GameData().ParseTables());

        // Try Again re-reads the tables after 1 s: still broken, the popup comes back
        StandIn.Click("MButton");
        Assert.False(popup.gameObject.activeSelf);
        StandIn.Wait(2f);
        Assert.Equal("Invalid Game Data", popup.Title.text);
        Assert.Null(StandIn.Find("StartButton"));

        // Quit -> the exit window -> Quit ends the app
        StandIn.Click("LButton");
        StandIn.Step();
        Assert.Equal("Exit Game", popup.Title.text);
        StandIn.Click("LButton");
        Assert.True(StandIn.QuitRequested);
    }

    [Fact]
    public void ZombieAndMonsterStatusFollowTheTables()
    {
        var app = GameHost.Boot();
        var data = app.GameData;
        Assert.True(new GameData().ParseTables());
        Assert.Equal(900, data.MaxNormalStage);

        // a phone whose numbers use a decimal comma reads the tables' decimal points the same
        var culture = CultureInfo.CurrentCulture;
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo.CurrentCulture = comma;
        var commaData = new GameData();
        try { Assert.True(commaData.ParseTables()); }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.Equal(3.02f, commaData.ZombieDic[102].MoveSpeed);
        Assert.Equal(150, data.MaxZombieID);
        foreach (var z in data.ZombieDic.Values) Assert.NotNull(z.Prefab);
        foreach (var m in data.MonsterDic.Values) Assert.NotNull(m.Prefab);

        // Zombie 101: 10 attack at level 1, +0.2 a level; trait factor = Trait row level/100 (max 10)
        var up = app.UserProperty;
        // As booted, AttackPower is the base 10. Level 250 adds 0.2 for each of 249 levels: 10 +
        // 49.8 = 59.8. The trait factor is 18 at level 250, 50 at level 1000, and 0 with no trait.
        var zs = app.GetZombieStatus(101);
        Assert.Equal(10f, zs.AttackPower);
        Assert.Equal(3f, zs.MoveSpeed);
        Assert.Equal(0f, zs.TraitFactor);
        up.ZombieLevelDic[101] = 250;
        up.ZombieTraitDic[101] = eTraitType.Splash;
        zs = app.GetZombieStatus(101);
        Assert.Equal(10f + 0.2f * 249, zs.AttackPower, 3);
        Assert.Equal(eTraitType.Splash, zs.TraitType);
        Assert.Equal(18f, zs.TraitFactor);
        up.ZombieLevelDic[101] = 1000;
        Assert.Equal(50f, app.GetZombieStatus(101).TraitFactor);
        up.ZombieTraitDic[101] = eTraitType.NoTrait;
        Assert.Equal(0f, app.GetZombieStatus(101).TraitFactor);

        // Stage 50's boss row starts with boss 2001, as in the Monster table
        var boss = app.GetStageMonsters(100050)[0];
        Assert.Equal(2001, boss.ID);
        Assert.Equal(2920f, boss.MaxHP);
        Assert.Equal(584f, boss.MaxShield);
        Assert.Equal(240L, boss.Reward);
    }

    [Fact]
    public void ResearchLevelsRaiseDerivedStats()
    {
        var app = GameHost.Boot();
        var data = app.GameData;
        var up = app.UserProperty;

        // As booted, level 0 everywhere: nothing added, gold crit from BattleFactor row 0, base times
        Assert.Equal(0f, data.BattleStatusDic[eBattleStatus.AtkPower]);
        Assert.Equal(0.05f, data.BattleStatusDic[eBattleStatus.CriChance], 4);
        Assert.Equal(1f, data.BattleStatusDic[eBattleStatus.AutoAttackTime]);
        Assert.Equal(8f, data.NewbieProductTime);
        Assert.Equal(TimeSpan.FromHours(4), data.ShowdownCoolTime);

        up.BattleLevelDic[eBattleFirmType.AttackPowerGold] = 1;     // +10 %
        up.BattleLevelDic[eBattleFirmType.AttackPowerGem] = 2;      // +40 %
        up.InventionLevelDic[eInvention.AddAttPower] = 2;           // +10 %
        up.BattleLevelDic[eBattleFirmType.ReduceAutoAttackGem] = 2; // -6 %
        up.ProductLevelDic[eProductFirmType.NewbieReduceProductTime] = 1;  // -2 %
        up.InventionLevelDic[eInvention.ReduceShowdownCool] = 2;    // -4 %
        data.RefreshStatusValues();
        // RefreshStatusValues recomputes these derived values from the levels. AtkPower is 0.1 +
        // 0.4 + 0.1 = 0.6, AutoAttackTime is 1 - 0.06 = 0.94, and newbie time is 8 × 0.98 = 7.84.
        // The showdown cool time is 4 h = 14400 s × 0.96 = 13824 s.
        Assert.Equal(0.6f, data.BattleStatusDic[eBattleStatus.AtkPower], 4);
        Assert.Equal(0.94f, data.BattleStatusDic[eBattleStatus.AutoAttackTime], 4);
        Assert.Equal(7.84f, data.NewbieProductTime, 3);
        Assert.Equal(13824d, data.ShowdownCoolTime.TotalSeconds, 0);
    }

    [Fact]
    public void GoldUnitAndTimeFormats()
    {
        var lang = GameHost.Boot().Lang;
        // Below 10,000, gold shows in full with separators. Above that it is cut to three
        // significant digits with K, M or B, as in 12345 → 12.3 K and 123456 → 123 K; false keeps
        // the full number, and Unit drops the space.
        Assert.Equal("9,999", lang.Gold(9999));
        Assert.Equal("12.3 K", lang.Gold(12345));
        Assert.Equal("123 K", lang.Gold(123456));
        Assert.Equal("1.2 M", lang.Gold(1234567));
        Assert.Equal("123 M", lang.Gold(123456789));
        Assert.Equal("1.2 B", lang.Gold(1234567890));
        Assert.Equal("123 B", lang.Gold(123456789012));
        Assert.Equal("12,345", lang.Gold(12345, false));
        Assert.Equal("12.3K", lang.Unit(12345L));

        // TimeMinToHH shows whole hours from 60 minutes, as in 150 → 2 h. TimeMinToHHMM keeps
        // leftover minutes unless they are zero. TimeSecToHHMMSS omits hours under one hour and
        // does not wrap at 24: 90061 = 25 h 1 min 1 s.
        Assert.Equal("45 min", lang.TimeMinToHH(45));
        Assert.Equal("2 h", lang.TimeMinToHH(150));
        Assert.Equal("25 h", lang.TimeMinToHH(1500));
        Assert.Equal("2 h 5 min", lang.TimeMinToHHMM(125));
        Assert.Equal("25 h", lang.TimeMinToHHMM(1500));
        Assert.Equal("00:59", lang.TimeSecToHHMMSS(59));
        Assert.Equal("01:02:05", lang.TimeSecToHHMMSS(3725));
        Assert.Equal("25:01:01", lang.TimeSecToHHMMSS(90061));
    }

    [Fact]
    public void LanguageFollowsDeviceThenPlayersChoice()
    {
        string dir = GameHost.NewDataDir();
        // The device language is set before the first boot from an empty dir; the finally resets
        // it to English for the other tests.
        StandIn.SystemLanguage = SystemLanguage.Japanese;
        try
        {
            var app = GameHost.Boot(dir);
            Assert.Equal(eLang.JP, app.Lang.Current);
            // said starts as EN, so the FR check proves OnChangeLang fired; the saved choice then
            // wins over the device language on the next boot from the same dir.
            eLang said = eLang.EN;
            app.OnChangeLang.Subscribe(l => said = l);
            app.ChangeLanguage(eLang.FR);
            Assert.Equal(eLang.FR, said);
            StandIn.ApplicationQuit();
            Assert.Equal(eLang.FR, GameHost.Boot(dir).Lang.Current);
        }
        finally { StandIn.SystemLanguage = SystemLanguage.English; }
    }

    [Fact]
    public void ChangingTheLanguageRenamesTheLibrarysZombies()
    {
        GameHost.ToLobby();
        var bind = UnityEngine.Object.FindObjectOfType<Scene_Lobby>();
        StandIn.Click("RewardsButton");
        Assert.True(GameHost.WaitFor(() => bind.LibraryZombieUI.Initialized, 10f));
        // The same Text is checked after each change, so the rename happens in place without
        // reopening the library.
        var name = bind.LibraryZombieUI.ItemParent.GetChild(0).GetComponent<UILibraryZombieLine>().ZomItem[0].NameText;
        Assert.Equal("Zombie 1", name.text);
        GameHost.App.ChangeLanguage(eLang.KR);
        Assert.Equal("좀비 1", name.text);
        GameHost.App.ChangeLanguage(eLang.JP);
        Assert.Equal("ゾンビ 1", name.text);
    }
}
