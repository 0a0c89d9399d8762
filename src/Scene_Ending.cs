/*
 * Inspector-assigned references for the ending scene's canvas, intro animator and start button.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scene_Ending : MonoBehaviour 
{
	public Canvas UICanvas;

	public Animator IntroAni;
	public Button StartButton;
}
