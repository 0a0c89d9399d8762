// Stand-in for the few VoxelBusters Native Plugins types the game names (demo base class, contact,
// scroll view, cloud-store change reason); none of them does anything.
using UnityEngine;

namespace VoxelBusters.Utility
{
    public class GUIScrollView
    {
    }
}

namespace VoxelBusters.NativePlugins
{
    public class AddressBookContact
    {
    }

    public enum eCloudDataStoreValueChangeReason
    {
        Unavailable
    }
}

namespace VoxelBusters.NativePlugins.Demo
{
    public class NPDisabledFeatureDemo : MonoBehaviour
    {
    }
}
