using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Stage battle: launch, hits, kills and gold, stage clear, exit and game over back to the lobby.
public class BattleTests
{
    static App app { get { return GameHost.App; } }
    static UserProperty up { get { return GameHost.App.UserProperty; } }
    static BattlePage page { get { return GameHost.App.CurrentPage as BattlePage; } }
    static eStageState state;

    // Lobby: newbies from NewbieButton, then ToBattleButton -> StageStartBttn at the highest stage.
    static BattlePage toBattle(int newbies, int stage = 1, string dir = null)
    {
        GameHost.ToLobby(dir);
        for (int i = 0; i < newbies; i++) { up.NewbieStackCount = 1; StandIn.Click("NewbieButton"); StandIn.Wait(0.3f); }
        up.MaxClearedStage = stage;
        return start();
    }

    static BattlePage start()
    {
        StandIn.Click("ToBattleButton");
        StandIn.Step();
        Assert.True(StandIn.Click("StageStartBttn"));
        Assert.True(GameHost.WaitFor(() => page != null, 5f));
        state = eStageState.Init;
        page.OnAirStageState.Subscribe(s => state = s);
        Assert.True(GameHost.WaitFor(() => state == eStageState.Watch, 20f), "stage never started");
        return page;
    }

    static Zombie waiting { get { return page.currentZombies.FirstOrDefault(z => z.CurrentState == ePawnState.Spawn && z.gameObject.activeInHierarchy); } }
    static int launched { get { return page.currentZombies.Count(z => z.CurrentState != ePawnState.Spawn); } }
    static bool shown(string name) { return StandIn.Find(name) != null; }
    static string label { get { return Object.FindObjectsOfType<UITextMeshShadow>().First().Text; } }

    static Zombie launch()
    {
        var z = waiting;
        StandIn.Tap(z.transform.position);
        Assert.NotEqual(ePawnState.Spawn, z.CurrentState);
        return z;
    }

    [Fact] // the way through, from the lobby to a cleared stage and back with the rewards saved
    public void LaunchedZombiesClearTheStageAndExitSavesTheRewards()
    {
        var dir = GameHost.NewDataDir();
        toBattle(8, 1, dir);
        long gold0 = up.Gold.Value;
        double exp0 = up.EXP;
        for (int i = 0; i < 8; i++) { launch(); StandIn.Wait(0.3f); }
        Assert.True(GameHost.WaitFor(() => page.StageCount == 2 && state == eStageState.Watch, 30f), "stage 1 never cleared");
        long earned = CommonResources.PopupGoldReward.Value;
        Assert.True(earned > 0);
        Assert.Equal("2", StandIn.Find("StageCount").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(8, page.currentZombies.Count(z => z.CurrentState == ePawnState.Spawn));
        Assert.Equal(5, CommonResources.CurrentMonsters.Count);

        Assert.True(StandIn.Click("ExitGameBttn"));
        StandIn.Wait(0.5f);
        Assert.True(StandIn.Click("Yes"));
        Assert.True(GameHost.WaitFor(() => app.CurrentPage is LobbyPage, 10f));
        StandIn.Wait(1f);
        Assert.Equal(gold0 + earned, up.Gold.Value);
        Assert.Equal(exp0 + earned * 0.00005, up.EXP, 6);
        Assert.Equal(2, up.MaxClearedStage);
        Assert.Equal(earned, up.HighestBattleReward);

        GameHost.ToLobby(dir);
        Assert.Equal(gold0 + earned, up.Gold.Value);
        Assert.Equal(2, up.MaxClearedStage);
    }

    [Fact] // a tap launches the zombie under the finger, never one already out; the rear row moves up
    public void TapLaunchesTheZombieOnceAndTheQueueMovesUp()
    {
        GameHost.ToLobby();
        for (int id = 101; id <= 108; id++) up.ZombieList.Add(new ZombieLobbyData(id, 9000 + id));
        start();
        var z101 = page.currentZombies.First(z => z.ZombieID == 101);
        var z108 = page.currentZombies.First(z => z.ZombieID == 108);
        Assert.Equal(1, z108.SpawnCoord[1]);
        Vector3 front = z101.transform.position;

        StandIn.Tap(new Vector3(0f, CommonResources.PlayFence.w + 0.5f, 0f));
        Assert.Equal(0, launched);
        StandIn.Tap(front);
        Assert.Equal(ePawnState.Launch, z101.CurrentState);
        Assert.Equal(1, launched);

        // the type's cell is empty now: 108 takes it and walks up to the front row
        Assert.True(GameHost.WaitFor(() => z108.transform.position.y >= front.y - 0.05f, 4f));
        Assert.Equal(0, z108.SpawnCoord[1]);

        // a tap on a zombie already out (standing, or fallen after several hits at once) sends another one
        Assert.True(GameHost.WaitFor(() => z101.CurrentState == ePawnState.Idle || z101.CurrentState == ePawnState.Wakeup || z101.CurrentState == ePawnState.Death, 10f));
        StandIn.Tap(z101.transform.position);
        Assert.NotEqual(ePawnState.Launch, z101.CurrentState);
        Assert.Equal(2, launched);
    }

    [Fact] // a hit takes HP off the monster and uses a charge; the last charge ends the zombie
    public void HitsUseChargesUntilTheZombieDies()
    {
        toBattle(1);
        var mons = CommonResources.CurrentMonsters.ToList();
        var z = launch();
        int charges = z.AttackCount;
        Assert.True(GameHost.WaitFor(() => z.RemainAttCount < charges, 10f), "never hit a monster");
        Assert.Contains(mons, m => m.CurrentHP < m.MaxHP);
        Assert.True(GameHost.WaitFor(() => z.CurrentState == ePawnState.Death, 15f));
        Assert.Equal(0, z.RemainAttCount);
    }

    [Fact] // hits on monsters six grades down cost no charge, and each still plays its trait
    public void TraitPlaysOnEveryHitThatCostsNoCharge()
    {
        GameHost.ToLobby();
        up.ZombieList.Add(new ZombieLobbyData(110, 9110));
        up.ZombieLevelDic[110] = 100;
        up.ZombieTraitDic[110] = eTraitType.Death;
        app.GameData.TraitDic[eTraitType.Death].LevelFactor[1] = 100f; // every hit
        up.MaxClearedStage = 5; // eight of monster 1001
        start();
        var errors = new List<string>();
        Application.logMessageReceived += (msg, trace, type) => { if (type == LogType.Exception) errors.Add(msg); };
        var z = launch();
        Assert.True(GameHost.WaitFor(() => page.StageCount == 6, 60f), "stage 5 never cleared");
        Assert.Equal(z.AttackCount, z.RemainAttCount);
        Assert.Empty(errors);
    }

    [Fact] // monsters spawn in the upper half of the fence, then walk about
    public void MonstersSpawnInTheUpperFenceAndWalk()
    {
        toBattle(1);
        var fence = CommonResources.PlayFence;
        var mons = CommonResources.CurrentMonsters.ToList();
        Assert.Equal(4, mons.Count);
        var start = mons.Select(m => m.transform.position).ToList();
        Assert.All(start, p => Assert.InRange(p.y, (fence.z + fence.w) / 2f - 0.5f, fence.w));
        Assert.All(start, p => Assert.InRange(p.x, fence.x, fence.y));
        Assert.True(GameHost.WaitFor(() => mons.All(m => m.CurrentState == ePawnState.Idle || m.CurrentState == ePawnState.Move), 4f));
        StandIn.Wait(3f);
        Assert.Contains(mons, m => m.transform.position != start[mons.IndexOf(m)]);
    }

    [Fact] // a dead monster pays its gold (and the death candy) once, however often it is hit
    public void KillPaysGoldAndCandyOnce()
    {
        toBattle(1);
        app.GameData.BattleStatusDic[eBattleStatus.DeathCandy] = 1f;
        var mon = CommonResources.CurrentMonsters[0];
        long kills = up.MonsterKillCountDic[mon.MonsterID];
        mon.SetDamage(mon.MaxHP * 10f, false, mon.transform.position);
        long gold = CommonResources.PopupGoldReward.Value;
        Assert.True(gold >= mon.KillReward && mon.KillReward > 0);
        mon.SetDamage(mon.MaxHP * 10f, false, mon.transform.position);
        mon.InstantDeath();
        Assert.Equal(gold, CommonResources.PopupGoldReward.Value);
        Assert.Equal(1, CommonResources.PopupGemReward.Value);
        Assert.Equal(kills + 1, up.MonsterKillCountDic[mon.MonsterID]);
        Assert.Equal(3, CommonResources.CurrentMonsters.Count);
        StandIn.Wait(1.5f); // coins fly to the counters
        Assert.Equal(app.Lang.Gold(gold), StandIn.Find("GoldText").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact] // game over only once no zombie is left to launch and monsters remain; back key leaves, rewards once
    public void GameOverOnlyWhenNoZombieIsLeft()
    {
        toBattle(2);
        launch().InstantDeath();
        StandIn.Wait(1.5f);
        Assert.False(shown("GameOverUI"));
        Assert.Equal("x1", label);

        launch().InstantDeath();
        Assert.True(GameHost.WaitFor(() => shown("GameOverUI"), 3f));
        long gold0 = up.Gold.Value, earned = CommonResources.PopupGoldReward.Value;
        StandIn.Wait(1f);
        StandIn.Key(KeyCode.Escape);
        Assert.True(GameHost.WaitFor(() => app.CurrentPage is LobbyPage, 5f));
        StandIn.Wait(10f);
        Assert.Equal(gold0 + earned, up.Gold.Value);
    }

    [Fact] // the last zombie falling with the last monster clears the stage, no game over
    public void LastZombieDyingWithLastMonsterClearsTheStage()
    {
        toBattle(1);
        launch().InstantDeath();
        CommonResources.MonsterAllKill();
        Assert.True(GameHost.WaitFor(() => page.StageCount == 2 && state == eStageState.Watch, 10f));
        Assert.False(shown("GameOverUI"));
    }

    [Fact] // the exit popup (button, back key, app pause) holds the battle; No resumes it
    public void ExitPopupNoResumesTheBattle()
    {
        toBattle(2);
        Vector3 pos = waiting.transform.position;
        Assert.True(StandIn.Click("ExitGameBttn"));
        StandIn.Wait(0.5f);
        Assert.True(shown("ExitGameUI"));
        StandIn.Tap(pos);
        Assert.Equal(0, launched);
        Assert.True(StandIn.Click("No"));
        Assert.False(shown("ExitGameUI"));
        StandIn.Tap(pos);
        Assert.Equal(1, launched);

        StandIn.ApplicationPause(true);
        StandIn.ApplicationPause(false);
        Assert.True(shown("ExitGameUI"));
        Assert.Equal(0f, Time.timeScale);
        StandIn.Key(KeyCode.Escape);
        StandIn.Step();
        Assert.False(shown("ExitGameUI"));
        Assert.Equal(1f, Time.timeScale);
        Assert.IsType<BattlePage>(app.CurrentPage);
    }

    [Fact] // game over popup, the candy offer for +30 % gold, the countdown back to the lobby
    public void GameOverCandyOfferAndCountdownCreditTheRun()
    {
        var dir = GameHost.NewDataDir();
        toBattle(1, 4, dir);
        up.Gem.Value = 10;
        long gold0 = up.Gold.Value, gem0 = up.Gem.Value;
        long bonus;
        CommonResources.AddPopupGold(100000, out bonus);
        launch().InstantDeath();
        Assert.True(GameHost.WaitFor(() => shown("GameOverUI") && shown("CandyObj"), 3f));
        StandIn.Wait(1f);
        long earned = CommonResources.PopupGoldReward.Value;
        Assert.True(StandIn.Click("CandyBttn"));
        long total = earned + (long)(earned * app.GameData.BattleAddGoldRewardRatio);
        Assert.Equal(total, CommonResources.PopupGoldReward.Value);
        Assert.Equal(gem0 - 2, up.Gem.Value);

        Assert.True(GameHost.WaitFor(() => app.CurrentPage is LobbyPage, 11f));
        StandIn.Wait(1f);
        Assert.Equal(gold0 + total, up.Gold.Value);
        Assert.Equal(total, up.HighestBattleReward);
        Assert.Equal(4, up.MaxClearedStage);
        GameHost.ToLobby(dir);
        Assert.Equal(gold0 + total, up.Gold.Value);
        Assert.Equal(gem0 - 2, up.Gem.Value);
    }
}
