/*
 * Gathers the lobby scene's UI widgets and scene transforms into public fields that are assigned
 * in the Unity inspector. It gives other code one place to reach buttons, panels, sliders, texts
 * and markers. It holds no logic, so every behaviour tied to these objects lives in the components
 * they point at or in the code that reads them. The trailing comments and the Space attributes
 * only group the fields visually in the inspector; they change nothing at runtime. A field left
 * unassigned in the scene is null to any code that reads it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scene_Lobby : MonoBehaviour 
{
	public Canvas UICanvas;
	public SetUIBoundsForiPhoneX UIBounds;
	public RectTransform TopBannerGuide;

	public Color BaseEnableColorB;					//! < 버튼이 클릭가능상태의 Color값
	public Color BaseEnableColorG;					//! < 버튼이 클릭가능상태의 Color값

	//overlay
	public Button ToBattleButton;
	/// <summary>
	/// Transforms used as position markers rather than as UI elements.
	/// </summary>
	public Transform NewbieStartDummy;
	public Transform NewbieBoundDummy;
	public UIShowdownButton ShowdownButton;
	public UIShowdownWindow ShowdownWindow;

	public Button NewbieButton;
	public Animator NewbieButtonAni;
	public StageSelector StageSelectUI;
	public UIAccountLevelUp AccountLevelUpUI;
	public UINewZombieArrive NewZombieArriveUI;

	[Space(10)]//Report
	public Button ReportButton;
	public UIReport ReportUI;

	[Space(10)]//Product & Composite
	public Slider BasicProductSlider;
	public Button AutoProductBttn;
	public Slider AutoProductSlider;
	public GameObject AutoProductObj;
	public Button AutoCompositeBttn;
	public Slider AutoCompositeSlider;
	public GameObject AutoCompositeObj;
	public Text AutoCompositeMsg;
	public Text AutoProductMsg;

	[Space(10)]//top status
	public Text CurrentZomCountText;
	public Text MaxZombieCountText;
	public Text GoldText;
	public Text GemText;
	public Text CurrentStackText;
	public Text MaxStackText;

	public UIAwareness AwarenessUI;

	[Space(10)]//Collection
	public Button RewardsButton;
	public GameObject RewardNoticeIcon;
	public Button CandyShopButton;
	public Button ConfigButton;
	public Button MoreGames;

	[Space(5)]//reward
	public GameObject RewardsParent;
	public Button RewardsBackButton;
	public UIAchievement AchieveUI;
	public Button AchieveButton;
	public UILibraryZombie LibraryZombieUI;
	public Button LibraryZombieButton;
	public UILibraryMonster LibraryMonsterUI;
	public Button LibraryMonsterButton;
	public GameObject NoticeRewardAchieve;
	public GameObject NoticeRewardLibZom;
	public GameObject NoticeRewardLibMon;

	[Space(10)]//Candy shop
	public UICandyShop CandyShopUI;
	public Button CandyBackButton;
	public UIBuyCandyCompletePopup CandyReceivePopup;

	[Space(10)]//GPGS
	public Button GameServiceButton;
	public ScrollRect GPGSGroup;
	public Button AchivementButton;
	public Button LeaderboardButton;

	[Space(10)]
	public UIOption OptionUI;

	//Research
	[Space(10)]
	public Button ResearchButton;
	public GameObject SubResearchButtonParent;
	public Animation ResearchAnimation;

	public Button FirmingBackButton;
	public Button FirmingZombieButton;
	public UIFirmingZombie FirmingZombieUI;
	public Button FirmingProductButton;
	public UIFirmingProduct FirmingProductUI;
	/// <summary>
	/// Each of these lock objects sits beside the button and panel of the same feature, so the
	/// feature's locked look can be toggled apart from its panel.
	/// </summary>
	public GameObject FirmingProductLock;
	public Button FirmingBattleButton;
	public UIFirmingBattle FirmingBattleUI;
	public GameObject FirmingBattleLock;
	public Button InventionButton;
	public UIInvention InventionUI;
	public GameObject InventionLock;

	//Buff
	[Space(10)]
	public UIBuffIconWithTime BuffIconGold;
	public UIBuffIconWithTime BuffIconAttack;
	public UIBuffIconWithTime BuffIconSpeed;

	//Dispatch
	[Space(10)]
	public Button DispatchButton;
	public UIDispatch DispatchUI;
	public Button DispatchBackButton;
	public UIDispatchComplete DispatchCompleteUI;
	public UIDispatchCancel DispatchCancelUI;
	public Text DispatchRemainTime;

	//Quest
	[Space(10)]
	public Button QuestButton;
	public UIQuest QuestUI;

	//effect
	[Space(10)]
	public Transform OverloadFXPos;

	[Space(10)]
	public UIBannerBackImage BannerBack;

	[Space(10)]
	public Transform LobbyFloor;
	public SpriteRenderer LobbyFloorRenderer;

	[Space(10)]
	public Button VerScrollGuide;
	public Button TrashGuide;
	public Transform TrashDummy;

	[Space(10)]
	public Button StandLineButton;

	[Space(10)]
	public Button ShowSpecialEvent;
	public UISpecialEvent SpecialEvent;
}
