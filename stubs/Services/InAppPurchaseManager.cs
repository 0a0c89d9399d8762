// Stand-in for the game's billing SDK wrapper: no store, always unpaid.
using UnityEngine;

public class InAppPurchaseManager : MonoBehaviour
{
    public bool IsConnected { get; private set; }
    public bool IsRemoveAdsUser { get; private set; }

    // For tests only (nothing in the game calls it): a connected store reporting the remove-ads purchase.
    public void SetRemoveAdsPurchaseForTest()
    {
        IsConnected = true;
        IsRemoveAdsUser = true;
    }
}
