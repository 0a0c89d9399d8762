/*
 * Mirrors this component's enabled state onto every listed GameObject, also in the editor,
 * activating them on enable and deactivating them on disable.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class ChangeObjectActivation : MonoBehaviour
{
    public List<GameObject> TargetList;

    void OnEnable()
    {
        changeActivation(true);
    }

    void OnDisable()
    {
        changeActivation(false);
    }

    private void changeActivation(bool active)
    {
        if (TargetList == null || TargetList.Count == 0)
            return;

        foreach (GameObject target in TargetList)
        {
            target.SetActive(active);
        }
    }
}
