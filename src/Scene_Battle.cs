/*
 * Gathers the battle scene's UI and scene objects into public fields, assigned in the Unity
 * inspector, so other code can reach them through one component. It defines no behaviour of its
 * own. The Space attributes only add gaps between groups in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scene_Battle : MonoBehaviour
{
	public Canvas UICanvas;
	public SetUIBoundsForiPhoneX UIBounds;
	public Button ExitGameBttn;
	public RectTransform TopBannerGuide;
	public CurtainFX CurtainFX;
	public CurtainFX BattleCloseFX;
	public Text StageCount;
	public ZombieLauncher Launcher;
	public UIGameOver GameOverUI;
	public UIExitGame ExitGameUI;
	public UIExitGame ShowdownExitGameUI;
	public Text GoldText;
	public Text GemText;
	public UIAutoAttack AutoAttackUI;
	public UIAllAttack AllAttackUI;
	public StageMover StageMove;
	public UIZombieStandChange StandChanger;
	public UIBossAlert BossAlert;
	public UIBossClear BossClear;

	[Space(10)]	//Compat Slider
	public Slider BuffGoldSlider;
	public Slider BuffAtkSlider;
	public Slider BuffSpdSlider;
	public Slider BonusAtkSlider;
	public Slider BonusSpdSlider;

	[Space(10)]
	public UIShowdownComplete ShowdownCompleteUI;
	[Space(10)]
	public UIBannerBackImage BannerBack;

	[Space(10)]
	public RectTransform[] ScreenOverlay;
}
