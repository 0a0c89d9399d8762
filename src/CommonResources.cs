using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Shared battle and lobby state: pawns in play, fences, rewards, buffs and the battle broadcasts.
/// Fences are Vector4 (min x, max x, min y, max y) in world units, worked out from the main camera.
/// </summary>
public static class CommonResources
{
    public static float BannerSpace;
    public static Vector3 GoldIconPos;
    public static Vector3 CandyIconPos;
    public static bool isBossStage;
    public static bool isBossActing;
    public static bool IsShowdownStage;
    public static float StageItemBonusAttackRatio = 1f;
    public static float StageItemBonusSpeedRatio = 1f;

    static List<Monster> monsters = new List<Monster>();
    static List<Zombie> zombies = new List<Zombie>();
    static StageMover stageMover;

    static Broadcaster.MIC onStageClearMIC = new Broadcaster.MIC();
    static Broadcaster.MIC onGameOverMIC = new Broadcaster.MIC();
    static Broadcaster.MIC onBossKillMIC = new Broadcaster.MIC();
    static Broadcaster<long>.MIC onAddGoldMIC = new Broadcaster<long>.MIC();
    static Broadcaster<int>.MIC onAddGemMIC = new Broadcaster<int>.MIC();
    static Broadcaster<object>.MIC onWaitEnqueueMIC = new Broadcaster<object>.MIC();
    static Broadcaster<object>.MIC onWaitDequeueMIC = new Broadcaster<object>.MIC();

    public static Broadcaster OnStageClear { get { return onStageClearMIC.Broadcaster; } }
    public static Broadcaster OnGameOver { get { return onGameOverMIC.Broadcaster; } }
    public static Broadcaster OnBossKill { get { return onBossKillMIC.Broadcaster; } }
    public static Broadcaster<long> OnAddGold { get { return onAddGoldMIC.Broadcaster; } }
    public static Broadcaster<int> OnAddGem { get { return onAddGemMIC.Broadcaster; } }
    /// <summary>
    /// Effects that the stage closing waits for (BattlePage.waitForStageClosing).
    /// </summary>
    public static Broadcaster<object> OnWaitEnqueue { get { return onWaitEnqueueMIC.Broadcaster; } }
    public static Broadcaster<object> OnWaitDequeue { get { return onWaitDequeueMIC.Broadcaster; } }

    public static SimpleLongEncrypt PopupGoldReward { get; private set; } = new SimpleLongEncrypt();
    public static SimpleLongEncrypt PopupGemReward { get; private set; } = new SimpleLongEncrypt();

    public static List<Monster> CurrentMonsters { get { return monsters; } }
    public static Vector4 PlayFence { get; private set; }
    public static Vector3 PlayCenter { get { return new Vector3((PlayFence.x + PlayFence.y) * 0.5f, (PlayFence.z + PlayFence.w) * 0.5f, 0f); } }
    public static Vector4 ZombieSpawnArea { get; private set; }
    public static float ZombieSpawnHeightCenter { get; private set; }
    public static float StageSpeed { get { return stageMover == null ? 0f : stageMover.MoveSpeed; } }

    static Vector4 lobbyFence;
    static bool isLobbyFenceSet;
    public static Vector4 LobbyFence
    {
        get
        {
            // App works it out only when no banner is shown; otherwise on first use.
            if (!isLobbyFenceSet) CalcLobbyFence(App.Instance.GameData.IsAllowLobbyScroll);
            return lobbyFence;
        }
    }
    public static Vector3 LobbyCenter { get { return new Vector3((LobbyFence.x + LobbyFence.y) * 0.5f, (LobbyFence.z + LobbyFence.w) * 0.5f, 0f); } }
    public static bool IsInOverloadProcess { get { return App.Instance.UserProperty.OverloadRemainTime > System.TimeSpan.Zero; } }

    #region Battle setup
    /// <summary>
    /// Start of a battle: clears rewards and pawns, lays out the fences and builds the walls.
    /// </summary>
    public static void Initialize()
    {
        PopupGoldReward = new SimpleLongEncrypt();
        PopupGemReward = new SimpleLongEncrypt();
        monsters = new List<Monster>();
        zombies = new List<Zombie>();
        isBossActing = false;
        StageItemBonusAttackRatio = 1f;
        StageItemBonusSpeedRatio = 1f;

        Scene_Battle scene = SceneManager.GetSceneByName("Scene_Battle").GetRootGameObjects()[0].GetComponent<Scene_Battle>();
        stageMover = scene.StageMove;
        // The scene keeps the showdown exit popup hidden until it is opened (BattlePage hides the others).
        scene.ShowdownExitGameUI.gameObject.SetActive(false);

        Camera cam = App.Instance.MainCamera;
        Vector3 c = cam.transform.position;
        float h = cam.orthographicSize;
        float w = h * Screen.width / Screen.height;

        // The zombies wait in rows at the bottom; the monsters' field is above them, under the top UI.
        ZombieSpawnArea = new Vector4(c.x - w * 0.85f, c.x + w * 0.85f, c.y - h * 0.92f, c.y - h * 0.36f);
        ZombieSpawnHeightCenter = c.y - h * 0.18f;
        PlayFence = new Vector4(c.x - w, c.x + w, ZombieSpawnHeightCenter, c.y + h * (0.8f - 2f * BannerSpace));

        // Zombies bounce off the side and top walls; the bottom wall lets launched zombies through
        // (Zombie.OnCollisionEnter2D ignores it while they fly up).
        GameObject walls = new GameObject("Battle Walls");
        walls.transform.SetParent(scene.transform);
        CreateWall(walls.transform, "Wall", new Vector2(PlayFence.x - 0.5f, c.y), new Vector2(1f, h * 4f));
        CreateWall(walls.transform, "Wall", new Vector2(PlayFence.y + 0.5f, c.y), new Vector2(1f, h * 4f));
        CreateWall(walls.transform, "Wall", new Vector2(c.x, PlayFence.w + 0.5f), new Vector2(w * 4f, 1f));
        CreateWall(walls.transform, "Wall_Bottom", new Vector2(c.x, PlayFence.z - 0.5f), new Vector2(w * 4f, 1f));
    }

    /// <summary>
    /// A still box the zombies bounce off (the battle walls, a boss's fence).
    /// </summary>
    public static GameObject CreateWall(Transform parent, string tag, Vector2 pos, Vector2 size)
    {
        GameObject wall = new GameObject(tag);
        wall.tag = tag;
        wall.transform.SetParent(parent);
        wall.transform.position = pos;
        wall.AddComponent<BoxCollider2D>().size = size;
        return wall;
    }

    public static void SetZombies(List<Zombie> _zombies)
    {
        zombies = new List<Zombie>(_zombies);
    }

    public static void SetNewMonsters(List<Monster> _monsters)
    {
        monsters = new List<Monster>(_monsters);
    }

    /// <summary>
    /// A monster made during the stage (boss summons and partners).
    /// </summary>
    public static void AddMonster(Monster mon)
    {
        monsters.Add(mon);
    }

    /// <summary>
    /// A killed monster leaves play; the last one clears the stage and ends the zombies' turn.
    /// </summary>
    public static void DeadMonster(Monster mon)
    {
        if (!monsters.Remove(mon) || monsters.Count > 0) return;
        foreach (Zombie z in zombies)
        {
            if (z != null && z.CurrentState != ePawnState.Spawn && z.CurrentState != ePawnState.Death)
                z.SetCurrentState(ePawnState.StageClose);
        }
        onStageClearMIC.Say();
    }

    /// <summary>
    /// A zombie used up; with none left to launch or fighting, while monsters remain, the game is over.
    /// </summary>
    public static void DeadZombie(Zombie zombie)
    {
        if (zombies.Remove(zombie) && zombies.Count == 0 && monsters.Count > 0)
            onGameOverMIC.Say();
    }

    public static void BossKilled()
    {
        onBossKillMIC.Say();
    }

    public static void AddActiveDotDamage(Monster mon)
    {
        onWaitEnqueueMIC.Say(mon);
    }

    public static void DelActiveDotDamage(Monster mon)
    {
        onWaitDequeueMIC.Say(mon);
    }

    public static void WaitEnqueue(object obj)
    {
        onWaitEnqueueMIC.Say(obj);
    }

    public static void WaitDequeue(object obj)
    {
        onWaitDequeueMIC.Say(obj);
    }
    #endregion

    #region Rewards
    /// <summary>
    /// Adds a kill or bonus reward, raised by the gold research and the gold ad buff; the raised
    /// amount comes back in addedGold. The counter goes up when the coins arrive (AddGold).
    /// </summary>
    public static void AddPopupGold(long gold, out long addedGold)
    {
        App app = App.Instance;
        float ratio = 1f + app.GameData.BattleStatusDic[eBattleStatus.GoldReward];
        if (isBuffOn(eCoolTime.ADGoldBuff)) ratio *= 2f;
        addedGold = (long)(gold * ratio);
        PopupGoldReward.Value += addedGold;
    }

    public static void AddGold(long gold)
    {
        onAddGoldMIC.Say(gold);
    }

    public static void AddGem(int gem)
    {
        onAddGemMIC.Say(gem);
    }
    #endregion

    #region Buffs
    static bool isBuffOn(eCoolTime buff)
    {
        return App.Instance.UserProperty.CoolTimeDic[buff] > App.Instance.CurrentTime;
    }

    public static float GetTotalAttackBuff()
    {
        return StageItemBonusAttackRatio * (isBuffOn(eCoolTime.ADAttBuff) ? 2f : 1f);
    }

    public static float GetTotalSpeedBuff()
    {
        return StageItemBonusSpeedRatio * (isBuffOn(eCoolTime.ADSpeedBuff) ? 1.5f : 1f);
    }
    #endregion

    #region Monster queries
    static bool isTarget(Monster m)
    {
        return m != null && m.gameObject.activeInHierarchy && m.CurrentState != ePawnState.Death;
    }

    public static Monster GetRandomMonster()
    {
        List<Monster> list = monsters.FindAll(isTarget);
        return list.Count == 0 ? null : list[Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Zombies out on the field, landed and not used up: what a boss's skill acts on.
    /// </summary>
    public static List<Zombie> GetFieldZombies()
    {
        return zombies.FindAll(z => z != null && z.CurrentState != ePawnState.Spawn && z.CurrentState != ePawnState.Launch && z.CurrentState != ePawnState.Death && z.CurrentState != ePawnState.StageClose);
    }

    public static List<Monster> GetInRangeMonster(Vector2 center, float range)
    {
        return monsters.FindAll(m => isTarget(m) && ((Vector2)m.transform.position - center).magnitude <= range + m.BoundRange);
    }

    public static List<Monster> GetInBoxMonster(Vector3 min, Vector3 max)
    {
        return monsters.FindAll(m =>
        {
            Vector3 p = m.transform.position;
            return isTarget(m) && p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
        });
    }

    public static bool IsBossID(int monsterID)
    {
        return monsterID > 2000;
    }

    public static string GetBossBgmName(int bossID)
    {
        return string.Format("Battle_Boss{0:00}", bossID % 100);
    }

    public static bool IsPositionInFence(Vector2 pos, float margin)
    {
        return pos.x >= PlayFence.x + margin && pos.x <= PlayFence.y - margin && pos.y >= PlayFence.z + margin && pos.y <= PlayFence.w - margin;
    }

    /// <summary>
    /// In the fence and below the boss's line (a ghost keeps under its ship).
    /// </summary>
    public static bool IsPositionInBossFence(float bossWallY, Vector2 pos, float radius)
    {
        return IsPositionInFence(pos, radius) && pos.y <= bossWallY - radius;
    }
    #endregion

    #region Editor cheats
    public static void MonsterAllKill()
    {
        foreach (Monster m in new List<Monster>(monsters)) m.InstantDeath();
    }

    public static void MonsterBossDamage()
    {
        foreach (Monster m in new List<Monster>(monsters))
        {
            if (IsBossID(m.MonsterID)) m.SetDamage(m.MaxHP * 0.1f, false, m.transform.position);
        }
    }

    public static void MonsterAllDamage()
    {
        foreach (Monster m in new List<Monster>(monsters)) m.SetDamage(Mathf.Max(1f, m.MaxHP * 0.02f), false, m.transform.position);
    }
    #endregion

    #region Lobby
    /// <summary>
    /// Strolling area of the lobby zombies, between the top and bottom UI; it reaches down into the
    /// extended floor when the lobby may scroll (the camera goes down to y 1.75, UIVerticalScroller).
    /// </summary>
    public static void CalcLobbyFence(bool isAllowLobbyScroll)
    {
        Camera cam = App.Instance.MainCamera;
        Vector3 c = cam.transform.position;
        float h = cam.orthographicSize;
        float w = h * Screen.width / Screen.height;
        float bottom = (isAllowLobbyScroll ? Mathf.Min(c.y, 1.75f) : c.y) - h + 1.5f;
        isLobbyFenceSet = true;
        lobbyFence = new Vector4(c.x - w + 0.4f, c.x + w - 0.4f, bottom, c.y + h * (1f - 2f * BannerSpace) - 1.5f);
    }
    #endregion
}
