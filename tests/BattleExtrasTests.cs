using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Boss stages, bonus boxes, BossJo, auto-attack, buff sliders and the battle pools, run from the lobby.
public class BattleExtrasTests
{
    /// <summary>
    /// Last stage state pushed by the current BattlePage. It is reset to Init before each
    /// subscription, so a Watch value left by an earlier test cannot end the wait in toBattle too
    /// soon.
    /// </summary>
    static eStageState state;
    static App app { get { return GameHost.App; } }
    static UserProperty up { get { return GameHost.App.UserProperty; } }

    // Lobby: three newbies, the given record and account level, then the stage window's Start.
    static BattlePage toBattle(int maxCleared, int accountLevel = 1, Action setup = null, int prevClicks = 0)
    {
        GameHost.ToLobby();
        // A WaitFor whose condition never holds just runs the game for the given time, here half a
        // second after each newbie click.
        for (int i = 0; i < 3; i++) { StandIn.Click("NewbieButton"); GameHost.WaitFor(() => false, 0.5f); }
        up.MaxClearedStage = maxCleared;
        up.AccountLevel = accountLevel;
        up.Tutorial = 110;
        // Runs after the save fields are set, so a setup can override them or check the lobby
        // before the battle, as the first boss test does with ShowdownBttn.
        setup?.Invoke();
        StandIn.Click("ToBattleButton");
        StandIn.Step();
        // Each click moves the stage choice back one from where the window opens; BossStageRule
        // and BossSkillActsOnTheZombiesOnTheField use one click.
        for (int i = 0; i < prevClicks; i++) StandIn.Click("StagePrevBttn");
        Assert.True(StandIn.Click("StageStartBttn"));
        Assert.True(GameHost.WaitFor(() => app.CurrentPage is BattlePage, 5f));
        var page = (BattlePage)app.CurrentPage;
        state = eStageState.Init;
        page.OnAirStageState.Subscribe(s => state = s);
        Assert.True(GameHost.WaitFor(() => state == eStageState.Watch, 20f), "stage never started");
        return page;
    }

    static void killAll()
    {
        // Iterates a copy, so the loop does not depend on whether InstantDeath changes
        // CurrentMonsters.
        foreach (var m in CommonResources.CurrentMonsters.ToList()) m.InstantDeath();
    }

    static string text(string name)
    {
        return StandIn.Find(name).GetComponent<Text>().text;
    }

    // Every stage from 2 on gets a box, and only of this type.
    static void onlyBox(eStageBonus type)
    {
        app.GameData.BattleStatusDic[eBattleStatus.BonusBoxPercent] = 3f;
        // The keys are copied first because removing from a Dictionary while enumerating its Keys
        // throws.
        foreach (var k in app.GameData.BonusItemPercentDic.Keys.ToList()) if (k != type) app.GameData.BonusItemPercentDic.Remove(k);
    }

    static int ready(BattlePage page)
    {
        // Counts the zombies still waiting in Spawn. A launched zombie leaves that state, so a
        // drop in this count means a launch and an unchanged count means none.
        return page.currentZombies.Count(z => z.CurrentState == ePawnState.Spawn);
    }

    [Fact]
    public void BossStageAfterFiftyAlertsClearsRecordsAndOpensShowdown()
    {
        var page = toBattle(50, 1, () => Assert.Null(StandIn.Find("ShowdownBttn")));
        killAll();
        Assert.True(GameHost.WaitFor(() => StandIn.Find("alertText") != null, 10f), "no boss alert");
        // The stage counter shows "??" while the boss alert is up, and the exit button is hidden
        // until the boss stage reaches Watch.
        Assert.Equal("??", text("StageCount"));
        Assert.Null(StandIn.Find("ExitGameBttn"));
        Assert.True(GameHost.WaitFor(() => state == eStageState.Watch, 10f));
        Assert.Null(StandIn.Find("alertText"));
        Assert.NotNull(StandIn.Find("ExitGameBttn"));
        Assert.Contains(CommonResources.CurrentMonsters, m => m.MonsterID == 2001);
        Assert.True(GameHost.WaitFor(() => app.Sound.Bgm.Source.clip.name == "Battle_Boss01", 5f));

        killAll();
        Assert.True(GameHost.WaitFor(() => StandIn.Find("clearText") != null, 2f), "no boss clear text");
        // One boss kill is enough to count the stage: the record goes from 50 to 51, and the
        // showdown cooldown is set between 59 and 60 minutes ahead.
        Assert.Equal(1, up.MonsterKillCountDic[2001]);
        Assert.Equal(51, up.MaxClearedStage);
        Assert.True(GameHost.WaitFor(() => state == eStageState.Watch && page.StageCount == 51, 20f));
        Assert.Equal("51", text("StageCount"));
        Assert.InRange((up.CoolTimeDic[eCoolTime.ShowdownClose] - app.CurrentTime).TotalMinutes, 59, 60);

        Assert.True(StandIn.Click("ExitGameBttn"));
        StandIn.Wait(1f);
        Assert.True(StandIn.Click("Yes"));
        // A Step after the lobby reappears, before ShowdownBttn is clicked.
        Assert.True(GameHost.WaitFor(() => app.CurrentPage is LobbyPage && StandIn.Find("NewbieButton") != null, 20f));
        StandIn.Step();
        Assert.True(StandIn.Click("ShowdownBttn"));
        Assert.NotNull(StandIn.Find("ShowdownWindow"));
    }

    // the boss comes after a milestone stage at or past the record, or while that boss was never killed
    [Theory]
    [InlineData(101, 1, false, true)]
    [InlineData(101, 1, true, false)]
    [InlineData(150, 0, false, false)]
    public void BossStageRule(int maxCleared, int prevClicks, bool bossKilled, bool boss)
    {
        // Rows one and two differ only in whether boss 2002 was ever killed. Row three keeps it
        // unkilled but starts at record 150 with no step back, so an unkilled boss alone does not
        // bring it.
        var page = toBattle(maxCleared, 1, () => up.MonsterKillCountDic[2002] = bossKilled ? 1 : 0, prevClicks);
        int stage = page.StageCount;
        killAll();
        Assert.True(GameHost.WaitFor(() => state == eStageState.Ready, 10f));
        // After a boss stage is chosen the counter reads "??", otherwise the next stage number,
        // e.g. "102" after stage 101.
        Assert.Equal(boss ? "??" : (stage + 1).ToString(), text("StageCount"));
        Assert.Equal(boss, CommonResources.CurrentMonsters.Any(m => m.MonsterID == 2002));
    }

    [Theory] // each box does what BattlePage says
    [InlineData(eStageBonus.GodofGold)]
    [InlineData(eStageBonus.Gold)]
    [InlineData(eStageBonus.Candy)]
    [InlineData(eStageBonus.MoveSpeedUp)]
    [InlineData(eStageBonus.AttackUp)]
    [InlineData(eStageBonus.MonsterAllDead)]
    [InlineData(eStageBonus.MonsterAllDamage)]
    [InlineData(eStageBonus.MonsterStop)]
    public void BonusBoxAppliesItsEffect(eStageBonus type)
    {
        // The box table is narrowed in setup, before the stage is built, so the box on this stage
        // can only be of the given type.
        toBattle(3, 1, () => onlyBox(type));
        var mons = CommonResources.CurrentMonsters.ToList();
        // The first monster's kill reward is read before the tap as the base for the gold boxes.
        var reward = mons[0].KillReward;
        StandIn.Tap(UnityEngine.Object.FindObjectOfType<StageBonusItem>().transform.position);
        // Positions are taken right after the tap, so the MonsterStop case can show that nobody
        // moved during the 1.5 s that follow.
        var pos = mons.Select(m => m.transform.position).ToList();
        GameHost.WaitFor(() => false, 1.5f);

        var gem = CommonResources.PopupGemReward.Value;
        switch (type)
        {
            case eStageBonus.GodofGold:
            case eStageBonus.Gold:
                // Gold pays ten times the reward and GodofGold fifty: a reward of 20 gives 200 or
                // 1000.
                var gold = reward * (type == eStageBonus.Gold ? 10 : 50);
                Assert.Equal(gold, CommonResources.PopupGoldReward.Value);
                Assert.Equal(app.Lang.Gold(gold), text("GoldText"));
                break;
            case eStageBonus.Candy:
                Assert.InRange(gem, 1, 50);
                Assert.Equal(gem.ToString(), text("GemText"));
                break;
            case eStageBonus.MoveSpeedUp:
                Assert.Equal(1.5f, CommonResources.StageItemBonusSpeedRatio);
                Assert.InRange(StandIn.Find("BonusSpdSlider").GetComponent<Slider>().value, 0.8f, 1f);
                break;
            case eStageBonus.AttackUp:
                Assert.Equal(2f, CommonResources.StageItemBonusAttackRatio);
                Assert.InRange(StandIn.Find("BonusAtkSlider").GetComponent<Slider>().value, 0.8f, 1f);
                break;
            case eStageBonus.MonsterAllDead:
                Assert.Empty(CommonResources.CurrentMonsters);
                // All the kills are expected under the first monster's ID, so this case relies on
                // the stage holding only one kind of monster.
                Assert.Equal(mons.Count, up.MonsterKillCountDic[mons[0].MonsterID]);
                break;
            case eStageBonus.MonsterAllDamage:
                // An exact float match: every monster must sit at exactly three quarters of its
                // MaxHP.
                Assert.All(mons, m => Assert.Equal(m.MaxHP * 0.75f, m.CurrentHP));
                break;
            case eStageBonus.MonsterStop:
                Assert.Equal(0f, CommonResources.StageSpeed);
                Assert.Equal(pos, mons.Select(m => m.transform.position));
                break;
        }
    }

    [Fact] // a monster box tapped after the stage is won flies off unused
    public void MonsterBoxTappedAfterClearFliesAway()
    {
        toBattle(3, 1, () => onlyBox(eStageBonus.MonsterStop));
        var box = UnityEngine.Object.FindObjectOfType<StageBonusItem>();
        killAll();
        // killAll ends the stage at once, without any waiting, so the tap below hits a box that is
        // already in the Finish state.
        Assert.Equal(eStageState.Finish, state);
        StandIn.Tap(box.transform.position);
        Assert.True(box.gameObject.activeSelf);
        // The box stays active and speeds up past 6.5 instead of taking effect, and StageSpeed
        // stays non-zero because MonsterStop was never applied.
        Assert.True(box.MoveSpeedRatio > 6.5f);
        Assert.NotEqual(0f, CommonResources.StageSpeed);
    }

    // Random.value answers 0.01 while the stage is built: the 2.5 % BossJo roll comes up.
    class LowRandom : System.Random
    {
        public override double NextDouble() { return 0.01; }
    }

    [Fact]
    public void BossJoRoamsSwallowsTapsAndDiesForGold()
    {
        var rng = typeof(UnityEngine.Random).GetField("rng", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        var page = toBattle(151, 1, () => rng.SetValue(null, new LowRandom()));
        // Called only after toBattle returns, i.e. once the stage with BossJo has reached Watch.
        UnityEngine.Random.InitState(1);
        var jo = UnityEngine.Object.FindObjectOfType<BossJosajang>();
        Assert.NotNull(jo);
        // Waits until BossJo is more than half a unit inside the top edge of PlayFence.
        Assert.True(GameHost.WaitFor(() => jo.transform.position.y < CommonResources.PlayFence.w - 0.5f, 10f), "BossJo never walked in");

        int zombies = ready(page);
        StandIn.Tap(jo.transform.position);
        GameHost.WaitFor(() => false, 0.2f);
        // A tap on BossJo must launch no zombie, so the count of waiting zombies stays the same.
        Assert.Equal(zombies, ready(page));

        var kills = up.MonsterKillCountDic.Values.Sum();
        jo.SetDamage(jo.MaxHP, false, jo.transform.position);
        Assert.Equal(jo.KillReward, CommonResources.PopupGoldReward.Value);
        // Killing BossJo pays its KillReward in gold but adds nothing to any kill count and does
        // not end the stage, which stays in Watch.
        Assert.Equal(kills, up.MonsterKillCountDic.Values.Sum());
        Assert.True(GameHost.WaitFor(() => !jo.gameObject.activeSelf, 2f));
        Assert.Equal(eStageState.Watch, state);
    }

    [Fact]
    public void AutoAttackLaunchesEveryFiveSecondsAndPauses()
    {
        // Record 1 at account level 7, the lowest level the next test shows the auto-attack is not
        // locked at.
        var page = toBattle(1, 7);
        int zombies = ready(page);
        // Allows 5.5 s: one five-second period plus half a second of slack.
        Assert.True(GameHost.WaitFor(() => ready(page) < zombies, 5.5f), "no zombie launched by itself");

        // Turning auto-attack off must freeze both the launches and the gauge value for the next 6
        // s.
        StandIn.Click("OnOffButton");
        zombies = ready(page);
        var gauge = StandIn.Find("Gauge").GetComponent<Slider>().value;
        GameHost.WaitFor(() => false, 6f);
        Assert.Equal(zombies, ready(page));
        Assert.Equal(gauge, StandIn.Find("Gauge").GetComponent<Slider>().value);
    }

    [Fact] // auto-attack is locked below account level 7
    public void AutoAttackLockedBelowLevelSeven()
    {
        var page = toBattle(1, 6);
        Assert.Null(StandIn.Find("AutoAttackUI"));
        int zombies = ready(page);
        GameHost.WaitFor(() => false, 6f);
        Assert.Equal(zombies, ready(page));
    }

    [Fact] // the bonus-box sliders are checked in BonusBoxAppliesItsEffect
    public void AdBuffSliderShowsRemainingTimeAndHidesWhenOver()
    {
        // Five minutes left shows a slider between 0.45 and 0.5, so the full buff spans roughly
        // ten minutes (5 / 0.5 = 10).
        toBattle(1, 1, () => up.CoolTimeDic[eCoolTime.ADAttBuff] = app.CurrentTime + TimeSpan.FromMinutes(5));
        Assert.InRange(StandIn.Find("BuffAtkSlider").GetComponent<Slider>().value, 0.45f, 0.5f);
        Assert.Null(StandIn.Find("BuffGoldSlider"));
        // Setting the cooldown to now ends the buff, and its slider is gone within 1.1 s.
        up.CoolTimeDic[eCoolTime.ADAttBuff] = app.CurrentTime;
        GameHost.WaitFor(() => false, 1.1f);
        Assert.Null(StandIn.Find("BuffAtkSlider"));
    }

    [Fact]
    public void PoolsGrowCapDamageFXAndTakeItemsBack()
    {
        toBattle(1);
        var coins = Enumerable.Range(0, 33).Select(_ => app.BattleGoldCoin.PopBattleObj(Vector2.zero)).ToList();
        coins.ForEach(c => c.Gold = 1);
        // Distinct shows that no coin was handed out twice; the pool's 35 children are more than
        // the 33 coins asked for.
        Assert.Equal(33, coins.Distinct().Count());
        Assert.Equal(35, app.BattleGoldCoin.transform.childCount);
        var fx = Enumerable.Range(0, 40).Select(_ => app.BattleDmgFX.PopBattleObj(Vector2.zero)).ToList();
        // The damage-effect pool stops at 31: the other 9 of the 40 pops return null.
        Assert.Equal(31, fx.Count(f => f != null));

        GameHost.WaitFor(() => false, 1.5f);
        Assert.All(coins, c => Assert.False(c.gameObject.activeSelf));
        // 33 coins of 1 gold each are collected within 1.5 s, so the gold text reads "33" and
        // every coin is inactive again.
        Assert.Equal("33", text("GoldText"));
        Assert.All(fx.Where(f => f != null), f => Assert.False(f.gameObject.activeSelf));
        // With the effects back in the pool, a new pop succeeds again.
        Assert.NotNull(app.BattleDmgFX.PopBattleObj(Vector2.zero));
    }

    // A boss's skill on its timer acts on the zombies out on the field; taps launch nothing meanwhile.
    [Theory]
    [InlineData(2002)] // Headhunter: killed outright
    [InlineData(2003)] // Phantom Ship: pushed away for a charge, and a ghost comes out
    [InlineData(2004)] // Dr. Chicken: pushed down for free
    [InlineData(2005)] // Red Hood: moves over the zombie and pushes it away, slowing, for a charge
    [InlineData(2006)] // Radiowave TV: frozen
    public void BossSkillActsOnTheZombiesOnTheField(int bossID)
    {
        // The record lands one past each boss's hundred: 2002 gives 101 and 2006 gives 501. With
        // one step back, as in BossStageRule's first row, the boss comes. The twelve extra zombies
        // of ID 110 keep the field supplied.
        var page = toBattle((bossID - 2001) * 100 + 1, 1, () => { for (int i = 0; i < 12; i++) up.AddZombie(110); }, 1);
        killAll();
        Assert.True(GameHost.WaitFor(() => state == eStageState.Watch, 30f));
        var boss = CommonResources.CurrentMonsters.Single(m => m.MonsterID == bossID);
        Vector3 bossPos = boss.transform.position;
        Zombie zom = null;
        int charges = 0;
        // The first zombie still waiting in Spawn that is active in the hierarchy; its position is
        // where a tap launches it.
        Vector3 front() => page.currentZombies.First(z => z.CurrentState == ePawnState.Spawn && z.gameObject.activeInHierarchy).transform.position;
        // One zombie at a time out on the field until the skill plays.
        Assert.True(GameHost.WaitFor(() =>
        {
            // Each poll either ends the wait once the boss acts, or remembers the first zombie on
            // the field and its charges. When no zombie is between Spawn and Death, it taps one
            // out, so at most one is on the field when the skill lands.
            if (CommonResources.isBossActing) return true;
            var field = CommonResources.GetFieldZombies();
            if (field.Count > 0) { zom = field[0]; charges = zom.RemainAttCount; }
            else if (page.currentZombies.All(z => z.CurrentState == ePawnState.Spawn || z.CurrentState == ePawnState.Death))
                StandIn.Tap(front());
            return false;
        }, 30f), "the boss never used its skill");
        if (bossID == 2002) Assert.Equal(ePawnState.Death, zom.CurrentState);
        if (bossID == 2006) Assert.True(zom.IsFreeze);
        if (bossID >= 2003 && bossID <= 2005) Assert.True(zom.IsPushed);
        // Dr. Chicken's push leaves the charges unchanged, while Phantom Ship and Red Hood cost at
        // least one.
        if (bossID == 2004) Assert.Equal(charges, zom.RemainAttCount);
        if (bossID == 2003 || bossID == 2005) Assert.True(zom.RemainAttCount < charges);
        if (bossID == 2003) Assert.Contains(CommonResources.CurrentMonsters, m => m.MonsterID == 1001);
        if (bossID == 2005) Assert.NotEqual(bossPos, boss.transform.position);
        int launched = ready(page);
        StandIn.Tap(front());
        // During the skill a tap launches nothing, and the skill must finish within 2 s.
        Assert.Equal(launched, ready(page));
        Assert.True(GameHost.WaitFor(() => !CommonResources.isBossActing, 2f));
    }
}
