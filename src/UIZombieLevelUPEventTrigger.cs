/*
 * While the button stays held, invokes its onClick every 0.025 seconds, about 40 times per second,
 * skipping ticks while it is disabled.
 */
using UnityEngine;
using System.Collections;

public class UIZombieLevelUPEventTrigger : UILevelUPButtonEventTrigger
{
	public override IEnumerator OnHoldButton()
	{
		while(IsButtonHold)
		{
			if(LevelUPButton.enabled)
				LevelUPButton.onClick.Invoke();
			
			yield return new WaitForSeconds( 0.025f );
		}
	}
}
