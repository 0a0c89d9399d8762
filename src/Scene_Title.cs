/*
 * Inspector-assigned references for the title scene's canvas, mask, intro and logo animators, and
 * start button.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scene_Title : MonoBehaviour 
{
	public Canvas UICanvas;
	public SetUIBoundsForiPhoneX UIBounds;
	public Image BlackMask;

	public GameObject InitGO;
	public Animator IntroAni;
	public Animator LogoAni;
	public Button StartButton;
}
