// Stand-in for the game's local-notification wrapper: registering only logs.
using UnityEngine;

public class LocalPushManager : MonoBehaviour
{
    public void RegisterNotification()
    {
        Debug.Log("LocalPushManager: RegisterNotification (no notifications on the stand-in)");
    }
}
