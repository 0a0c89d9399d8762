/*
 * Billing demo variant that only inherits from NPDisabledFeatureDemo, adding no members.
 */
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins.Demo
{
    using UnityEngine;

    public class BillingDemo : NPDisabledFeatureDemo
    {
    }
}
