// Stand-in for the in-house EU-by-IP check: no network; after a frame it answers from the setting
// StandIn.IsEUNetwork by writing a country into GetCountryISO (which PhoneInfo.IsEUCountry reads).
using System.Collections;
using UnityEngine;

public class VelrovoEUIPCheck : MonoBehaviour
{
    public bool IsInProgress { get; private set; }

    public Coroutine CheckEUNetwork()
    {
        IsInProgress = true;
        return StartCoroutine(check());
    }

    IEnumerator check()
    {
        yield return null;
        // an EU network answers as Germany, any other as the United States
        FindObjectOfType<GetCountryISO>().CountryISOCode = StandIn.IsEUNetwork ? "DE" : "US";
        IsInProgress = false;
    }
}
