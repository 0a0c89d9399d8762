/*
 * Holds the normal and boss tabs of the monster library and builds both, one after the other, on
 * the first Open. Tabs are switched by enabling one tab's component and disabling the other. A
 * reward taken in either tab re-checks both and updates the notice icon.
 */
using System.Collections;
using UnityEngine;

// 몬스터 도감 창: 일반/보스 탭을 담는다. 탭 버튼(TabBttn)으로 전환하고 처음 열 때 두 탭을 만든다
public class UILibraryMonster : MonoBehaviour
{
    public UILibraryMonsterNormal NormalTab;
    public UILibraryMonsterBoss BossTab;

    public GameObject RewardNoticeIcon { get; set; }

    bool initialized;
    bool inInitProgress;

    void Awake()
    {
        App app = App.Instance;
        NormalTab.ChangeGold = app.ChangeGold;
        BossTab.ChangeGold = app.ChangeGold;

        NormalTab.TabBttn.onClick.AddListener(() => selectTab(true));
        BossTab.TabBttn.onClick.AddListener(() => selectTab(false));

        NormalTab.OnGetReward.Subscribe(() => IsExistReward());
        BossTab.OnGetReward.Subscribe(() => IsExistReward());
    }

    public IEnumerator Open()
    {
        // An Open that arrives while the first is still initializing returns at once, so the tabs
        // are not built twice; that call selects and refreshes nothing.
        if (inInitProgress) yield break;

        if (!initialized)
        {
            inInitProgress = true;
            yield return NormalTab.Initialize();
            yield return BossTab.Initialize();
            initialized = true;
            inInitProgress = false;
        }

        // Each Open goes back to the normal tab and refreshes both tabs.
        selectTab(true);
        NormalTab.RefreshUI();
        BossTab.RefreshUI();
    }

    // 탭의 OnEnable/OnDisable 이 ViewGroup 을 켜고 끈다
    void selectTab(bool normal)
    {
        NormalTab.enabled = normal;
        BossTab.enabled = !normal;
    }

    // 받을 보상이 있으면 알림 아이콘을 켠다
    public bool IsExistReward()
    {
        // When a normal reward exists the boss check is skipped; RewardNoticeIcon must be assigned
        // before this runs.
        bool exist = NormalTab.IsExistLibMonNormalReward() || BossTab.IsExistLibMonBossReward();
        RewardNoticeIcon.SetActive(exist);
        return exist;
    }
}
