/*
 * Drives the lobby through simulated clicks and key presses, then checks the UI and the save data
 * in UserProperty that those inputs change. Most tests start from lobby, which boots, lets a
 * callback edit the save before Start is pressed, and waits for the lobby to show. tap and line
 * then reach single buttons and rows inside lists whose items share names. Each test boots afresh,
 * so only the static accessors are shared between tests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbyUITests
{
    /// <summary>
    /// These are getters, not fields, so each use returns the App of the latest boot and that App's
    /// save.
    /// </summary>
    static App app { get { return GameHost.App; } }
    static UserProperty up { get { return app.UserProperty; } }

    // the save as the lobby finds it on loading
    static Scene_Lobby lobby(Action<UserProperty> save = null)
    {
        GameHost.Boot();
        if (save != null) save(up);
        StandIn.Click("StartButton");
        Assert.True(GameHost.WaitFor(() => StandIn.Find("NewbieButton") != null, 20f));
        return UnityEngine.Object.FindObjectOfType<Scene_Lobby>();
    }

    // clicks one button among many of the same name, as a person taps it
    static bool tap(Button b)
    {
        string name = b.gameObject.name;
        // Click is given a name, so a unique temporary name makes it hit this button rather than a
        // sibling; the old name goes back before the frame step.
        b.gameObject.name = "TestTarget";
        bool done = StandIn.Click("TestTarget");
        b.gameObject.name = name;
        // The step lets the click take effect before the caller asserts; the tests read a false
        // result as a refused tap.
        StandIn.Step();
        return done;
    }

    static T line<T>(Transform parent, int index)
    {
        return parent.GetChild(index).GetComponent<T>();
    }

    [Fact]
    public void ZombieLibraryPaysGemsPerHundredLevelsAndSetOnce()
    {
        var bind = lobby();
        // These are set after loading but before the rewards window initializes. Level 230 holds
        // two hundred-level rewards, 100 and 200, hence x2; there is none for 300, so the third
        // tap fails.
        up.ZombieLevelDic[101] = 230;
        up.MaxGradeZombieID = 105;
        StandIn.Click("RewardsButton");
        Assert.True(GameHost.WaitFor(() => bind.LibraryZombieUI.Initialized, 10f));
        Assert.True(bind.NoticeRewardLibZom.activeSelf);

        var row = line<UILibraryZombieLine>(bind.LibraryZombieUI.ItemParent, 0);
        var item = row.ZomItem[0];
        Assert.Equal("x2", item.RemainRewardCount.text);
        long gem = up.Gem.Value;
        Assert.True(tap(item.Select));
        Assert.Equal(gem + app.GameData.ZombieDic[101].LibraryLvRewardDic[100], up.Gem.Value);
        Assert.Equal(100, up.LibZomLvRewardAcceptDic[101]);
        Assert.Equal("x1", item.RemainRewardCount.text);
        Assert.True(tap(item.Select));
        Assert.False(tap(item.Select));
        Assert.Equal(200, up.LibZomLvRewardAcceptDic[101]);

        gem = up.Gem.Value;
        // The set reward is keyed by MaxGradeZombieID, 105, and pays only once; with it and both
        // level rewards taken, the library notice goes off.
        Assert.True(tap(row.SetBttn.Select));
        Assert.False(tap(row.SetBttn.Select));
        Assert.Equal(gem + app.GameData.ZombieSetReward[105], up.Gem.Value);
        Assert.True(up.LibZomSetRewardAcceptDic[105]);
        Assert.False(bind.NoticeRewardLibZom.activeSelf);
    }

    [Fact]
    public void MonsterLibraryPaysGoldPerKillsOnBothTabs()
    {
        var bind = lobby(p =>
        {
            // With 250 kills, 1003 shows x2 and one claim records 100; boss 2001 pays once for its
            // 10 kills.
            p.MonsterKillCountDic[1003] = 250;
            p.MonsterKillCountDic[2001] = 10;
        });
        StandIn.Click("RewardsButton");
        StandIn.Click("LibraryMonsterButton");
        var mon = bind.LibraryMonsterUI;
        Assert.True(bind.NoticeRewardLibMon.activeSelf);
        Assert.True(GameHost.WaitFor(() => mon.NormalTab.ItemParent.childCount > 0, 10f));
        var item = line<UILibraryMonsterLine>(mon.NormalTab.ItemParent, 0).MonItem[2];
        Assert.True(GameHost.WaitFor(() => item.RemainRewardCount.text == "x2", 10f));
        long gold = up.Gold.Value;
        Assert.True(tap(item.Select));
        Assert.Equal(gold + app.GameData.MonsterDic[1003].LibKillReward, up.Gold.Value);
        Assert.Equal(100, up.LibMonKillRewardAcceptDic[1003]);
        Assert.Equal("x1", item.RemainRewardCount.text);

        Assert.True(tap(mon.BossTab.TabBttn));
        Assert.False(mon.NormalTab.ViewGroup[0].activeSelf);
        Assert.True(mon.BossTab.ViewGroup[0].activeSelf);
        var boss = line<UILibraryMonsterLine>(mon.BossTab.ItemParent, 0).MonItem[0];
        gold = up.Gold.Value;
        Assert.True(tap(boss.Select));
        Assert.False(tap(boss.Select));
        Assert.Equal(gold + app.GameData.MonsterDic[2001].LibKillReward, up.Gold.Value);
    }

    [Fact]
    public void StageStartOpensBattleAtChosenStage()
    {
        var bind = lobby();
        up.MaxClearedStage = 30;
        // The select opens at MaxClearedStage, 30, and Next does not go past it, so one Prev gives
        // 29, the stage the battle then shows.
        StandIn.Click("ToBattleButton");
        Assert.Equal("30", bind.StageSelectUI.StageText.text);
        StandIn.Click("StageNextBttn");
        StandIn.Click("StagePrevBttn");
        Assert.Equal(29, bind.StageSelectUI.Stage);
        StandIn.Click("StageStartBttn");
        Assert.True(GameHost.WaitFor(() => StandIn.Find("StageCount")?.GetComponent<Text>().text == "29", 10f));
        Assert.IsType<BattlePage>(app.CurrentPage);
    }

    [Fact]
    public void BackKeyClosesTopWindowThenShowsExitWindow()
    {
        var bind = lobby();
        StandIn.Click("RewardsButton");
        app.ShowOneButtonPopup("t", "c", "ok", () => { });
        // Escape closes the topmost window first: the popup, then the rewards panel. With nothing
        // open, it shows the exit window in the same popup; the next Escape closes that, and the
        // last one reopens it so LButton can quit.
        StandIn.Key(KeyCode.Escape);
        Assert.False(app.UIPopupWindow.gameObject.activeSelf);
        Assert.True(bind.RewardsParent.activeSelf);
        StandIn.Key(KeyCode.Escape);
        Assert.False(bind.RewardsParent.activeSelf);

        StandIn.Key(KeyCode.Escape);
        Assert.True(app.UIPopupWindow.gameObject.activeSelf);
        StandIn.Key(KeyCode.Escape);
        Assert.False(app.UIPopupWindow.gameObject.activeSelf);
        StandIn.Key(KeyCode.Escape);
        StandIn.Click("LButton");
        Assert.True(StandIn.QuitRequested);
    }

    [Fact]
    public void QueuedPopupsShowOnceEachInOrder()
    {
        lobby();
        foreach (string t in new[] { "A", "B", "C" }) app.ShowOneButtonPopup(t, "", "ok", () => { });
        string seen = "";
        // Each LButton click closes one popup and the next queued one appears. The length cap
        // stops the loop if a popup never closes, and an empty BackKeyExecute shows that no
        // handler was left behind.
        while (app.UIPopupWindow.gameObject.activeSelf && seen.Length < 5)
        {
            seen += app.UIPopupWindow.Title.text;
            StandIn.Click("LButton");
        }
        Assert.Equal("ABC", seen);
        Assert.Empty(app.BackKeyExecute);
    }

    [Fact]
    public void GoldAndGemChangesRefuseDebtAndSplash()
    {
        lobby();
        up.Gem.Value = 3;
        // Taking 5 gems from 3 is refused and changes nothing; the gold gain applies and shows the
        // splash, which hides itself after ShowTime.
        Assert.False(app.ChangeGem(-5, true, true));
        Assert.Equal(3, up.Gem.Value);
        long gold = up.Gold.Value;
        Assert.True(app.ChangeGold(100, true, true));
        Assert.Equal(gold + 100, up.Gold.Value);
        Assert.True(app.UISplash.IsActive);
        StandIn.Wait(app.UISplash.ShowTime + 0.1f);
        Assert.False(app.UISplash.IsActive);
    }

    [Fact]
    public void PurchaseRestoresPayTheLobby()
    {
        lobby();
        var goods = app.GameData.CandyShopDic["candy02"];
        long gem = up.Gem.Value, gold = up.Gold.Value;
        app.RecoveryPurchase("candy02");
        Assert.Equal(gem + goods.GoodsCount + goods.GoodsBonusCount, up.Gem.Value);
        Assert.Equal(gold + goods.GoldBonusCount, up.Gold.Value);
        app.ForceInsertCandy(7);
        Assert.Equal(gem + goods.GoodsCount + goods.GoodsBonusCount + 7, up.Gem.Value);

        Assert.True(up.AllowADBanner);
        app.RestoreRemoveAD("removeads");
        Assert.False(up.AllowADBanner);
    }

    [Fact]
    public void AnimTriggerWithoutTextRemovesItselfQuietly()
    {
        GameHost.Boot();
        var errors = new List<string>();
        // Listening before the component is added catches exceptions from its first frames;
        // trigger == null uses Unity's comparison, which is true once the component is destroyed.
        Application.logMessageReceived += (msg, trace, type) => { if (type == LogType.Exception) errors.Add(msg); };
        var trigger = new GameObject("trigger").AddComponent<AnimTriggerWhenStateChanged>();
        StandIn.Step(2);

        Assert.Empty(errors);
        Assert.True(trigger == null);
    }
}
