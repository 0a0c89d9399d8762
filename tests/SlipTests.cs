using System.Collections.Generic;
using System.Linq;
using UnityEngine;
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
}
