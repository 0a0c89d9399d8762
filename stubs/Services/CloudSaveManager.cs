// Stand-in for the game's cloud-save wrapper: there is no server, so each synchronisation reports
// failure through the error callback on the next frame and never hands back a server copy.
using System;
using System.Collections;
using UnityEngine;
using VoxelBusters.NativePlugins;

public class CloudSaveManager : MonoBehaviour
{
    Action<eCloudDataStoreValueChangeReason, string> onError;

    public void SetSynchroniseCallback(Action<bool> onSuccess, Action<eCloudDataStoreValueChangeReason, string> onError)
    {
        this.onError = onError;
    }

    public void SetString(string value)
    {
    }

    public void SynchroniseManually()
    {
        StartCoroutine(fail());
    }

    IEnumerator fail()
    {
        yield return null;
        onError?.Invoke(eCloudDataStoreValueChangeReason.Unavailable, "no cloud server");
    }
}
