/*
 * Plays battles and showdowns to their end through the lobby UI, checking which waves appear, what
 * the save records and which scene follows. Follow waits for a page of the wanted type and
 * subscribes to its stage state. KillWave polls that state to see waves start and end, so Follow
 * must run on each new page before KillWave. Battle and OpenShowdown set save values first,
 * because the stage select and the showdown window read them when they open.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ShowdownEndingTests
{
    /// <summary>
    /// Holds the last stage state pushed by the page Follow subscribed to; xUnit makes a new
    /// instance per test, so it starts at the enum's default each time.
    /// </summary>
    eStageState state;

    static bool InLobby() { return GameHost.App.CurrentPage is LobbyPage && StandIn.Find("NewbieButton") != null; }

    T Follow<T>() where T : BattlePage
    {
        Assert.True(GameHost.WaitFor(() => GameHost.App.CurrentPage is T, 10f));
        var page = (T)GameHost.App.CurrentPage;
        page.OnAirStageState.Subscribe(s => state = s);
        return page;
    }

    // Lobby -> stage select (opens at MaxClearedStage) -> battle.
    BattlePage Battle(int maxCleared)
    {
        GameHost.App.UserProperty.MaxClearedStage = maxCleared;
        Assert.True(StandIn.Click("ToBattleButton"));
        Assert.True(StandIn.Click("StageStartBttn"));
        return Follow<BattlePage>();
    }

    // Waits for the wave to start, then kills it with the zombies' own damage call; returns its monster ids.
    List<int> KillWave()
    {
        Assert.True(GameHost.WaitFor(() => state == eStageState.Watch, 20f), "wave never started");
        // The loop runs over a copy, so monsters leaving CurrentMonsters as they die cannot
        // disturb it. The ids keep list order, so [0] is the wave's first monster.
        var monsters = new List<Monster>(CommonResources.CurrentMonsters);
        foreach (var m in monsters) m.SetDamage(m.MaxHP * 100f, false, m.transform.position);
        Assert.True(GameHost.WaitFor(() => state != eStageState.Watch, 5f));
        return monsters.ConvertAll(m => m.MonsterID);
    }

    // Opens the showdown with bosses 2001 and 2002 beaten: showdowns 1 and 11 are offered.
    static void OpenShowdown()
    {
        GameHost.App.UserProperty.MonsterKillCountDic[2001] = 1;
        GameHost.App.UserProperty.MonsterKillCountDic[2002] = 1;
        // A ShowdownClose cool time an hour ahead keeps the showdown open; the steps let the lobby
        // show its button before the click and the window after it.
        GameHost.App.UserProperty.CoolTimeDic[eCoolTime.ShowdownClose] = GameHost.App.CurrentTime.AddHours(1);
        StandIn.Step();
        Assert.True(StandIn.Click("ShowdownBttn"));
        StandIn.Step();
    }

    [Fact]
    public void ShowdownPlaysX1ToX5ThenBossAtX6ThenCompletesToLobby()
    {
        GameHost.ToLobby();
        var app = GameHost.App;
        OpenShowdown();
        var before = app.CurrentTime;
        Assert.True(StandIn.Click("ShowdownStartBttn"));
        var page = Follow<ShowdownPage>();

        var waves = new List<int>();
        var firsts = new List<int>();
        for (int i = 0; i < 6; i++)
        {
            firsts.Add(KillWave()[0]);
            waves.Add(page.StageCount);
            // The clear date of showdown 1 is written during its first wave, between the start
            // click and now.
            if (i == 0) Assert.InRange(app.UserProperty.ShowdownClearDateDic[1], before, app.CurrentTime);
        }
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, waves);
        Assert.DoesNotContain(firsts.GetRange(0, 5), CommonResources.IsBossID);
        Assert.Equal(2001, firsts[5]);

        Assert.True(GameHost.WaitFor(() => StandIn.Find("ShowdownCompleteUI") != null, 20f));
        Assert.True(GameHost.WaitFor(() => StandIn.Find("CountdownTxt").GetComponent<UnityEngine.UI.Text>().text == "5", 10f));
        Assert.True(GameHost.WaitFor(InLobby, 20f));
        Assert.Equal(1, app.UserProperty.MaxClearedStage);
    }

    [Fact]
    public void ShowdownStartRefusedWhileCoolingDownOrClosed()
    {
        GameHost.ToLobby();
        var app = GameHost.App;
        // Cleared a minute ago, showdown 1 is still cooling down, so the start click is refused
        // and ten frames later the game is still in the lobby.
        app.UserProperty.ShowdownClearDateDic[1] = app.CurrentTime.AddMinutes(-1);
        OpenShowdown();
        Assert.False(StandIn.Click("ShowdownStartBttn"));
        StandIn.Step(10);
        Assert.True(InLobby());

        // Closed: the lobby button goes away and no showdown may start.
        app.UserProperty.CoolTimeDic[eCoolTime.ShowdownClose] = app.CurrentTime.AddSeconds(-1);
        Assert.True(StandIn.Click("ShowdownNextBttn"));
        StandIn.Step();
        Assert.Null(StandIn.Find("ShowdownBttn"));
        Assert.False(StandIn.Click("ShowdownStartBttn"));

        // Open again: the next showdown (11) is not cooling down; 21, whose boss 2003 is not beaten, is not offered.
        app.UserProperty.CoolTimeDic[eCoolTime.ShowdownClose] = app.CurrentTime.AddHours(1);
        Assert.True(StandIn.Click("ShowdownNextBttn"));
        StandIn.Step();
        Assert.True(StandIn.Click("ShowdownStartBttn"));
        Follow<ShowdownPage>();
        KillWave();
        Assert.Equal(11, app.GameData.RequestStartShowdownStage);
    }

    [Fact] // the ending saves the run's rewards
    public void FirstKillOfBoss2010OnStage900SavesTheRunOpensEndingThenLobby()
    {
        // A fresh data dir makes the reboot at the end load only what this run saved.
        var dir = GameHost.NewDataDir();
        GameHost.ToLobby(dir);
        var app = GameHost.App;
        var goldBefore = app.UserProperty.Gold.Value;
        Battle(900);
        KillWave();
        // The second wave at stage 900 leads with 2010. Killing it for the first time moves to the
        // Ending scene, which removes the battle and shows StartButton only after some seconds.
        Assert.Equal(2010, KillWave()[0]);

        Assert.True(GameHost.WaitFor(() => app.CurrentScene == eScene.Ending, 20f));
        Assert.IsType<EndingPage>(app.CurrentPage);
        Assert.Null(StandIn.Find("Scene_Battle"));
        Assert.Null(StandIn.Find("StartButton"));
        Assert.True(GameHost.WaitFor(() => StandIn.Find("StartButton") != null, 6f));
        Assert.True(StandIn.Click("StartButton"));
        Assert.True(GameHost.WaitFor(InLobby, 20f));
        Assert.Null(StandIn.Find("Scene_Ending"));

        // The lobby does not save on entry: killed now, the next start loads what the ending saved.
        GameHost.Boot(dir);
        Assert.True(GameHost.App.UserProperty.HighestBattleReward > 0);
        Assert.True(GameHost.App.UserProperty.Gold.Value > goldBefore);
    }

    [Fact]
    public void LaterClearOfStage900ShowsCompleteWindowNotEnding()
    {
        GameHost.ToLobby();
        var app = GameHost.App;
        // A recorded 2010 kill makes this a later clear: the complete window opens instead of the
        // ending, and its ExitButton is clicked after a second.
        app.UserProperty.MonsterKillCountDic[2010] = 1;
        Battle(900);
        KillWave();

        Assert.True(GameHost.WaitFor(() => StandIn.Find("ShowdownCompleteUI") != null, 20f));
        StandIn.Wait(1f);
        Assert.True(StandIn.Click("ExitButton"));
        Assert.True(GameHost.WaitFor(InLobby, 20f));
        Assert.NotEqual(eScene.Ending, app.CurrentScene);
    }
}
