/*
 * Boots the game through GameHost, lets each test change the loaded UserProperty before Start is
 * pressed, then drives the lobby with StandIn clicks, drags, holds, waits and app pause or quit.
 * Results are read from two places: the save, through UserProperty.ZombieList (sorted as
 * savedIDs), and the scene, through GetCurrentZombies and found objects. Tests that pass the same
 * data directory to several boots check what survives a relaunch. inRow places the zombies at
 * known spots first, so a drag from one position to another hits the zombies meant.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LobbyTests
{
    // Boots, lets the test shape the loaded save, presses Start and waits for the lobby.
    static App lobby(Action<UserProperty> setup = null, string dir = null)
    {
        // A null dir boots with default data. Passing the same directory again in one test
        // relaunches the game on the save the earlier run left.
        var app = GameHost.Boot(dir);
        // Runs after the save is loaded and before Start, so the lobby is built from the changed
        // values.
        setup?.Invoke(app.UserProperty);
        StandIn.Click("StartButton");
        Assert.True(GameHost.WaitFor(() => app.CurrentPage is LobbyPage && StandIn.Find("NewbieButton") != null, 20f));
        StandIn.Step();
        return app;
    }

    /// <summary>
    /// Adds one zombie per ID in order; repeated IDs give repeated zombies.
    /// </summary>
    static Action<UserProperty> zombies(params int[] ids) => up => { foreach (int id in ids) up.AddZombie(id); };
    static Zombie[] lobbyZombies => GameHost.App.GetCurrentZombies().ToArray();
    /// <summary>
    /// Sorted so the checks ignore the save's order.
    /// </summary>
    static int[] savedIDs => GameHost.App.UserProperty.ZombieList.Select(z => z.ID).OrderBy(id => id).ToArray();

    // Stands the lobby zombies in a row one unit apart (strolling from there), so a drag lands on the one meant.
    static Zombie[] inRow()
    {
        var zs = lobbyZombies;
        for (int i = 0; i < zs.Length; i++)
        {
            // Four zombies stand at x = -1.5, -0.5, 0.5 and 1.5, all at y = 4.
            zs[i].transform.position = new Vector3(i - 1.5f, 4f, 0f);
            zs[i].SetCurrentState(ePawnState.Lobby_Stroll);
        }
        return zs;
    }
    static void drag(Zombie from, Zombie to) => StandIn.Drag(from.transform.position, to.transform.position, 10);

    [Fact]
    public void BootShowsTheTitleOnceTheSaveIsLoaded()
    {
        var app = GameHost.Boot();
        Assert.IsType<TitlePage_Mobile>(app.CurrentPage);
        Assert.Equal(eScene.Title, app.CurrentScene);
        Assert.True(app.UserProperty.IsLoadProcessFinished);
        Assert.Equal(eErrorTime.Passed, app.TimeErrorCode);
        Assert.Equal(0, app.UserProperty.Gold.Value); // a new player starts with nothing
        Assert.Equal(0, app.UserProperty.Gem.Value);
    }

    [Fact]
    public void ConsentGateAsksAKoreanDeviceAndAnEUCountryButNotTheUS()
    {
        // The device language is restored in finally, so a failed assertion cannot leave Korean
        // set for later tests.
        var language = StandIn.SystemLanguage;
        try
        {
            // a Korean device in Germany: the KR agreement, its push-consent splash, the EU agreement, the title
            StandIn.SystemLanguage = SystemLanguage.Korean;
            GameHost.Start();
            // Set right after Start, before any agreement window is checked, so the country the
            // consent flow sees is Germany.
            UnityEngine.Object.FindObjectOfType<GetCountryISO>().CountryISOCode = "DE";
            var splash = GameHost.App.UISplash;
            Assert.True(GameHost.WaitFor(() => StandIn.Find("AgreementKR(Clone)") != null, 5f));
            StandIn.Wait(1);
            Assert.False(splash.IsActive); // the splash waits for the agreement
            Assert.True(StandIn.Click("AgreeButton"));
            Assert.True(GameHost.WaitFor(() => splash.IsActive, 1f));
            Assert.EndsWith("푸시 알림 수신 동의 처리되었습니다.", splash.Message.text);
            Assert.True(GameHost.WaitFor(() => StandIn.Find("AgreementEU(Clone)") != null, 5f));
            Assert.False(splash.IsActive);
            StandIn.Wait(2);
            Assert.Null(GameHost.App.CurrentPage); // no title while an agreement is open
            Assert.True(StandIn.Click("AgreeButton"));
            Assert.True(GameHost.WaitFor(() => StandIn.Find("StartButton") != null, 20f));
            Assert.True(PhoneInfo.IsKRAgreementAccepted && PhoneInfo.IsEUAgreementAccepted);

            // an English device in the US: the title with no agreement given
            StandIn.SystemLanguage = SystemLanguage.English;
            // A second Start in the same test. Both flags read false after it, so the first run's
            // acceptances do not carry over.
            GameHost.Start();
            UnityEngine.Object.FindObjectOfType<GetCountryISO>().CountryISOCode = "US";
            Assert.True(GameHost.WaitFor(() => StandIn.Find("StartButton") != null, 20f));
            Assert.False(PhoneInfo.IsKRAgreementAccepted || PhoneInfo.IsEUAgreementAccepted);
        }
        finally
        {
            StandIn.SystemLanguage = language;
        }
    }

    [Fact]
    public void LobbyShowsSavedZombiesStrolling()
    {
        lobby(zombies(101, 101, 102));
        var zs = lobbyZombies;
        // Two 101s and a 102 come back in save order, and the counter text reads "3".
        Assert.Equal(new[] { 101, 101, 102 }, zs.Select(z => z.ZombieID));
        Assert.Equal("3", StandIn.Find("CurrentZomCountText").GetComponent<UnityEngine.UI.Text>().text);
        var start = zs.Select(z => z.transform.position).ToArray();
        Vector4 f = CommonResources.LobbyFence;
        // LobbyFence holds x bounds in x and y, and y bounds in z and w.
        Assert.All(start, p => Assert.True(p.x >= f.x && p.x <= f.y && p.y >= f.z && p.y <= f.w));
        // The index in Where pairs each zombie with its own start position.
        Assert.True(GameHost.WaitFor(() => zs.Where((z, i) => z.transform.position != start[i]).Any(), 15f), "nobody strolled");
    }

    [Fact]
    public void NewbieButtonRollsInALowestGradeZombie()
    {
        var app = lobby();
        var up = app.UserProperty;
        StandIn.Click("NewbieButton");
        // The lobby starts with three stacks (FullInventoryMakesNoNewbie sees 3 untouched), so one
        // click leaves 2.
        Assert.Equal(2, up.NewbieStackCount);
        Assert.Equal(new[] { 101 }, savedIDs);
        var z = lobbyZombies.Single();
        Assert.True(GameHost.WaitFor(() => z.CurrentState == ePawnState.Lobby_Stroll, 5f));
        // After spawning, the newbie walks more than a unit above its start point before it
        // strolls.
        Assert.True(z.transform.position.y > app.NewbieStartTransform.position.y + 1f);
    }

    [Fact]
    public void StackTimerRefillsUpToTheCap()
    {
        var app = lobby(up => up.NewbieStackCount = 0);
        var up = app.UserProperty;
        // Each NewbieProductTime of play adds one stack; the extra 0.2 s covers frame timing.
        StandIn.Wait(app.GameData.NewbieProductTime + 0.2f);
        Assert.Equal(1, up.NewbieStackCount);

        up.NewbieStackCount = app.GameData.MaxZombieStackCount;
        // Already at MaxZombieStackCount, a full period adds nothing.
        StandIn.Wait(app.GameData.NewbieProductTime + 0.2f);
        Assert.Equal(app.GameData.MaxZombieStackCount, up.NewbieStackCount);

        // a day away fills the stacks, a clock set back adds none
        up.NewbieStackCount = 0;
        up.AddNewbieStack(TimeSpan.FromDays(1));
        Assert.Equal(app.GameData.MaxZombieStackCount, up.NewbieStackCount);
        up.NewbieStackCount = 0;
        up.AddNewbieStack(TimeSpan.FromDays(-1));
        Assert.Equal(0, up.NewbieStackCount);
    }

    [Fact]
    public void StacksMadeWhileAwayAreAdded()
    {
        string dir = GameHost.NewDataDir();
        lobby(up => { up.NewbieStackCount = 0; up.NewbieTimer = 7.5f; }, dir);
        StandIn.ApplicationQuit();
        System.Threading.Thread.Sleep(1000); // the save keeps 7 s of the timer: one more second makes a stack
        var app = GameHost.Boot(dir);
        Assert.Equal(1, app.UserProperty.NewbieStackCount);

        // Same timer, but a 0.6 s pause instead of a quit: the stack still appears on resume, so
        // time spent paused counts too.
        app = lobby(up => { up.NewbieStackCount = 0; up.NewbieTimer = 7.5f; }, dir);
        StandIn.ApplicationPause(true);
        System.Threading.Thread.Sleep(600);
        StandIn.ApplicationPause(false);
        Assert.Equal(1, app.UserProperty.NewbieStackCount);
    }

    [Fact]
    public void FullInventoryMakesNoNewbie()
    {
        // Twelve zombies fill the inventory (MaxZombieInvenCount is 12). Neither a due
        // auto-production nor a click then adds a zombie or spends a stack.
        var app = lobby(zombies(Enumerable.Repeat(101, 12).ToArray()));
        Assert.Equal(12, app.GameData.MaxZombieInvenCount);
        app.UserProperty.AutoProductNewbieTimer = app.GameData.AutoProductTime;
        StandIn.Click("NewbieButton");
        StandIn.Step();
        Assert.Equal(12, app.UserProperty.ZombieList.Count);
        Assert.Equal(3, app.UserProperty.NewbieStackCount);
    }

    [Fact]
    public void DraggingATwinOntoItsTwinMerges()
    {
        var app = lobby(zombies(101, 101));
        var up = app.UserProperty;
        up.Gold.Value = 1000;
        // Both counters are read before the drag, so the checks below measure the one merge.
        long made = up.ZombieMakeCountDic[102], count = up.CompositeCount;
        var zs = inRow();
        Vector3 target = zs[1].transform.position;
        drag(zs[0], zs[1]);
        Assert.Equal(new[] { 102 }, savedIDs);
        // The merged 102 stands within half a unit of where the drag target stood.
        Assert.True((lobbyZombies.Single().transform.position - target).magnitude < 0.5f);
        Assert.Equal(made + 1, up.ZombieMakeCountDic[102]);
        Assert.Equal(count + 1, up.CompositeCount);
    }

    [Fact]
    public void MergeCostIsChargedAndRequired()
    {
        var app = lobby(zombies(101, 101, 102, 102));
        var up = app.UserProperty;
        long cost = app.GameData.ZombieDic[101].CompositeCost;
        // Gold exactly equal to one merge's cost. After the first merge it is 0, so the next pair
        // cannot be paid for; that drag changes nothing and leaves the dragged zombie strolling.
        up.Gold.Value = cost;
        var zs = inRow();
        drag(zs[0], zs[1]);
        Assert.Equal(0, up.Gold.Value);
        Assert.Equal(new[] { 102, 102, 102 }, savedIDs);

        zs = lobbyZombies.Where(z => z.ZombieID == 102).Take(2).ToArray();
        drag(zs[0], zs[1]);
        Assert.Equal(new[] { 102, 102, 102 }, savedIDs);
        Assert.Equal(ePawnState.Lobby_Stroll, zs[0].CurrentState);
    }

    [Fact]
    public void UnequalZombiesDoNotMerge()
    {
        var app = lobby(zombies(101, 102));
        var zs = inRow();
        drag(zs[0], zs[1]);
        drag(zs[1], zs[0]);
        // Reports state 1, the value every test here sees when no pair can be merged.
        app.AutoCompositeZombie(out int state);
        Assert.Equal(1, state);
        Assert.Equal(new[] { 101, 102 }, savedIDs);
        Assert.All(zs, z => Assert.Equal(ePawnState.Lobby_Stroll, z.CurrentState));
    }

    [Fact]
    public void TopGradeTwinsDoNotMerge()
    {
        // Top-grade 150s refuse a drag merge. The auto merge then joins the 101s into a 102 and
        // leaves both 150s alone.
        var app = lobby(zombies(150, 150, 101, 101));
        app.UserProperty.Gold.Value = 10000000;
        var zs = inRow();
        drag(zs[0], zs[1]);
        Assert.All(zs, z => Assert.Equal(ePawnState.Lobby_Stroll, z.CurrentState));
        // Half a second short of AutoCompositeTime, so the one-second wait crosses it.
        app.UserProperty.AutoCompositeTimer = app.GameData.AutoCompositeTime - 0.5f;
        StandIn.Wait(1f);
        Assert.Equal(new[] { 102, 150, 150 }, savedIDs);
        app.AutoCompositeZombie(out int state);
        Assert.Equal(1, state);
    }

    [Fact]
    public void LongPressTogglesTheLock()
    {
        var app = lobby(zombies(101));
        var z = lobbyZombies.Single();
        // A 1.2 s hold toggles the lock in both the save and LockObj; a second hold toggles it
        // back.
        StandIn.Hold(z.transform.position, 1.2f);
        Assert.True(app.UserProperty.ZombieList.Single().IsLock);
        Assert.True(z.LockObj.activeSelf);
        StandIn.Hold(z.transform.position, 1.2f);
        Assert.False(app.UserProperty.ZombieList.Single().IsLock);
        Assert.False(z.LockObj.activeSelf);
    }

    [Fact]
    public void LockedZombieIsNotMerged()
    {
        var app = lobby(zombies(101, 101));
        var zs = inRow();
        StandIn.Hold(zs[0].transform.position, 1.2f);
        // The held zombie's own LobbyData holds the lock. Dragging either way and the auto merge
        // then leave both 101s.
        Assert.True(zs[0].LobbyData.IsLock);
        drag(zs[0], zs[1]);
        drag(zs[1], zs[0]);
        app.AutoCompositeZombie(out int state);
        Assert.Equal(1, state);
        Assert.Equal(new[] { 101, 101 }, savedIDs);
    }

    [Fact]
    public void AutoCompositeMergesAPairWhenItsTimerRunsOut()
    {
        var app = lobby(zombies(101, 102, 101));
        var up = app.UserProperty;
        up.Gold.Value = 1000;
        up.AutoCompositeTimer = app.GameData.AutoCompositeTime - 0.5f;
        // With the timer half a second short, one click and a second of play leave the save
        // unmerged. A second click and another second merge the two 101s and restart the timer
        // below 1 s.
        StandIn.Click("AutoCompositeBttn");
        StandIn.Wait(1f);
        Assert.Equal(new[] { 101, 101, 102 }, savedIDs);

        StandIn.Click("AutoCompositeBttn");
        StandIn.Wait(1f);
        Assert.Equal(new[] { 102, 102 }, savedIDs);
        Assert.True(up.AutoCompositeTimer < 1f);
    }

    [Fact]
    public void AutoProductionSpendsAStack()
    {
        var app = lobby();
        var up = app.UserProperty;
        // One second of play crosses AutoProductTime, which spends a stack (3 to 2) on a 101 and
        // restarts the timer.
        up.AutoProductNewbieTimer = app.GameData.AutoProductTime - 0.5f;
        StandIn.Wait(1f);
        Assert.Equal(new[] { 101 }, savedIDs);
        Assert.Equal(2, up.NewbieStackCount);
        Assert.True(up.AutoProductNewbieTimer < 1f);
    }

    [Fact]
    public void VerticalScrollerMovesTheCameraOnlyWhenAllowed()
    {
        var app = lobby();
        var cam = app.MainCamera.transform;
        float top = cam.position.y;
        Vector3 at = app.VerticalScroller.transform.position;
        // A one-unit upward drag in 60 steps; the default save keeps the camera at its top
        // position.
        StandIn.Drag(at, at + Vector3.up, 60);
        Assert.Equal(top, cam.position.y);

        // With MaxZombieInven at level 36 the same drag scrolls the camera more than a unit down,
        // but not below 1.75.
        app = lobby(up => up.ProductLevelDic[eProductFirmType.MaxZombieInven] = 36);
        cam = app.MainCamera.transform;
        StandIn.Drag(at, at + Vector3.up, 60);
        Assert.True(cam.position.y < top - 1f && cam.position.y >= 1.75f, "camera at " + cam.position.y);
    }

    [Fact]
    public void PauseAndQuitSaveTheLobby()
    {
        string dir = GameHost.NewDataDir();
        lobby(up => up.Tutorial = 110, dir); // a new player's pause saves only after the battle tutorial
        StandIn.Click("NewbieButton");
        StandIn.ApplicationPause(true);
        // Pause sets timeScale to 0 and resume sets it back to 1.
        Assert.Equal(0f, Time.timeScale);
        StandIn.ApplicationPause(false);
        Assert.Equal(1f, Time.timeScale);
        StandIn.ApplicationPause(true);

        // Relaunching on the data left while paused shows the first newbie was saved by the pause.
        lobby(null, dir); // killed while paused
        Assert.Equal(new[] { 101 }, savedIDs);
        StandIn.Click("NewbieButton");
        // The second newbie is saved by the quit, and the relaunched lobby spawns both zombies.
        StandIn.ApplicationQuit();

        lobby(null, dir);
        Assert.Equal(new[] { 101, 101 }, savedIDs);
        Assert.Equal(2, lobbyZombies.Length);
    }

    [Fact]
    public void DeadlyMachineLevelStopsAtTheLastDMUpgradeRow()
    {
        GameHost.ToLobby();
        var app = GameHost.App;
        int last = app.GameData.DMUpgradeDic.Keys.Max();
        // A ProductFactor table longer than DMUpgrade must not let the level pass DMUpgrade's end.
        app.GameData.ProductDic[last + 1] = app.GameData.ProductDic[last];
        app.UserProperty.ProductLevelDic[eProductFirmType.DeadlyMachineUpgrade] = last;

        // The upgrade is refused at DMUpgrade's last row, and the newbie ID stays within that
        // row's NewbieID.
        Assert.False(app.LevelUpDeadlyMachineGrade());
        Assert.InRange(app.GameData.NewbieID, 101, app.GameData.DMUpgradeDic[last].NewbieID);
    }
}
