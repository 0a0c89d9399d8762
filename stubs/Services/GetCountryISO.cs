// Stand-in for the game's native-info component: the device country code comes from the setting
// ZM_COUNTRY (default "US"); "empty" stands for a failed native call.
using System;
using UnityEngine;

public class GetCountryISO : MonoBehaviour
{
    public string CountryISOCode { get; set; } = Environment.GetEnvironmentVariable("ZM_COUNTRY") is string c && c != "" ? c : "US";
}
