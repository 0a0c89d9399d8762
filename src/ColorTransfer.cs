/*
 * Coroutine helpers that ease one Graphic, or an array of them, toward a target color over a time
 * limit; the returned enumerators do nothing until run as coroutines.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public static class ColorTransfer {
    public static void SetColor(Graphic targetObject, Color targetColor)
    {
      targetObject.color = targetColor;
    }

	public static IEnumerator TransfromColorLerp(float timeLimit, Graphic targetObject, Color targetColor)
	{
		float elapsedTime = 0f;
        // Each frame closes deltaTime*3/timeLimit of the remaining gap, so the color eases in
        // rather than moving linearly; with timeLimit 1 at 60 fps that is 5% per frame, leaving
        // about 5% of the gap after 60 frames.
        float tic = 3f/timeLimit;
		
		while (elapsedTime < timeLimit)
		{
			elapsedTime += Time.deltaTime;
            targetObject.color = Color.Lerp(targetObject.color, targetColor, Time.deltaTime * tic);
			yield return null;
		}
	}
	
	public static IEnumerator TransformColorLerpToList(float timeLimit, Graphic[] targetObjectList, Color targetColor)
	{
		float elapsedTime = 0f;
        float tic = 3f/timeLimit;
        int count = targetObjectList.Length;
		
		while (elapsedTime < timeLimit)
		{
			elapsedTime += Time.deltaTime;
            for(int i = 0; i < count; i ++) {
            targetObjectList[i].color = Color.Lerp(targetObjectList[i].color, targetColor, Time.deltaTime * tic);
            }
			yield return null;
		}
	}
}
