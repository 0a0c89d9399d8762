using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The slips checked in the first commit's code, each through the path that showed it.
/// </summary>
public class SlipTests
{
    [Fact]
    public void DeadlyMachineLevelStopsAtTheLastDMUpgradeRow()
    {
        GameHost.ToLobby();
        var app = GameHost.App;
        int last = app.GameData.DMUpgradeDic.Keys.Max();
        // A ProductFactor table longer than DMUpgrade must not let the level pass DMUpgrade's end.
        app.GameData.ProductDic[last + 1] = app.GameData.ProductDic[last];
        app.UserProperty.ProductLevelDic[eProductFirmType.DeadlyMachineUpgrade] = last;

        Assert.False(app.LevelUpDeadlyMachineGrade());
        Assert.InRange(app.GameData.NewbieID, 101, app.GameData.DMUpgradeDic[last].NewbieID);
    }

    [Fact]
    public void AnimTriggerWithoutTextRemovesItselfQuietly()
    {
        GameHost.Boot();
        var errors = new List<string>();
        Application.logMessageReceived += (msg, trace, type) => { if (type == LogType.Exception) errors.Add(msg); };
        var trigger = new GameObject("trigger").AddComponent<AnimTriggerWhenStateChanged>();
        StandIn.Step(2);

        Assert.Empty(errors);
        Assert.True(trigger == null);
    }

    [Fact]
    public void EndingSaveHoldsTheRunsRewards()
    {
        var dir = GameHost.NewDataDir();
        GameHost.ToLobby(dir);
        var app = GameHost.App;
        var goldBefore = app.UserProperty.Gold.Value;
        app.UserProperty.MaxClearedStage = 900;
        Assert.True(StandIn.Click("ToBattleButton"));
        Assert.True(StandIn.Click("StageStartBttn"));
        Assert.True(GameHost.WaitFor(() => app.CurrentPage is BattlePage, 10f));
        // Stage 900, then its boss 2010: each wave killed with the zombies' own damage call.
        for (int wave = 0; wave < 2; wave++)
        {
            Assert.True(GameHost.WaitFor(() => CommonResources.CurrentMonsters.Count > 0 && StandIn.Find("ExitGameBttn") != null, 20f));
            StandIn.Wait(3f);
            foreach (var m in new List<Monster>(CommonResources.CurrentMonsters)) m.SetDamage(m.MaxHP * 100f, false, m.transform.position);
            StandIn.Wait(1f);
        }
        Assert.True(GameHost.WaitFor(() => app.CurrentScene == eScene.Ending, 20f));

        // The app is killed on the ending page: the next start loads what the ending saved.
        GameHost.Boot(dir);
        Assert.True(GameHost.App.UserProperty.HighestBattleReward > 0);
        Assert.True(GameHost.App.UserProperty.Gold.Value > goldBefore);
    }
}
