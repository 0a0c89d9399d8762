// Stand-in for the game's ads SDK wrapper (banner + interstitial): no ad ever loads.
using System;
using System.Collections;
using UnityEngine;

public class ADsManager : MonoBehaviour
{
    // never null (BattlePage hides it without a null test); it never loads
    public BannerView Banner { get; } = new BannerView();
    public bool IsBannerInitialized => false;
    public bool IsBannerLoaded => false;
    public bool IsInterstitialADLoaded => false;

    // no ads SDK: initialization ends at once without a banner
    public IEnumerator InitializeBannerAd()
    {
        yield break;
    }

    // no ad to show: closed at once
    public void ShowInterstitialAd(Action onClosed)
    {
        onClosed();
    }
}

// Stand-in for the ads SDK's banner view (type name invented); showing it shows nothing.
public class BannerView
{
    public void Show() { }
    public void Hide() { }
    public void Destroy() { }
}
