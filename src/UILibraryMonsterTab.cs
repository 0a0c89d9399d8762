/*
 * Shared base for the library's monster pages. Awake caches the user data, game data and App
 * singleton, and the class holds the slot map, subscriptions and colours the pages use. Its
 * ViewGroup objects are shown only while the page is enabled. On destroy it releases the stored
 * subscriptions.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UILibraryMonsterTab : MonoBehaviour
{
    #region UI & 외부변수

    public Transform ItemParent;

    public GameObject[] ViewGroup;

    public Button TabBttn;

    #endregion

    protected UserProperty up;

    protected GameData gd;

    protected App App;

    /// <summary>
    /// A page raises this after each claim; other code listens through OnGetReward.
    /// </summary>
    protected Broadcaster.MIC onGetReward = new Broadcaster.MIC();

    protected Dictionary<int, UILibraryMonsterItem> itemList = new Dictionary<int, UILibraryMonsterItem>();

    protected List<IDisposable> cancelers = new List<IDisposable>();

    protected List<Action> txtCanceler = new List<Action>();

    /// <summary>
    /// Tint for a claimable slot. setEnableColor is the same hue at full alpha.
    /// </summary>
    protected readonly Color enableColor = new Color(61 / 255f, 136 / 255f, 189 / 255f, 0.4f);
    protected readonly Color setEnableColor = new Color(61 / 255f, 136 / 255f, 189 / 255f, 1f);
    protected readonly Color disableColor = new Color(0.2f, 0.2f, 0.2f, 0.2f);

    public Broadcaster OnGetReward
    {
        get { return this.onGetReward.Broadcaster; }
    }

    void Awake()
    {
        this.up = App.Instance.UserProperty;
        this.gd = App.Instance.GameData;
        this.App = App.Instance;
    }

    void OnEnable()
    {
        foreach (var obj in ViewGroup)
            obj.SetActive(true);
    }

    void OnDisable()
    {
        foreach (var obj in ViewGroup)
            obj.SetActive(false);
    }

    /// <summary>
    /// Disposes the click subscriptions, then invokes each stored action that
    /// OnChangeLang.Subscribe returned.
    /// </summary>
    void OnDestroy()
    {
        foreach (var canceler in this.cancelers)
        {
            canceler.Dispose();
        }

        for (int i = 0; i < this.txtCanceler.Count; ++i)
        {
            this.txtCanceler[i]();
        }
    }
}
