/*
 * Copies a UIWindowInfo onto the popup: first the title and content, then for each of the three
 * buttons its label and visibility, and last the three actions. The element itself adds no click
 * listeners, so the stored actions run only where other code calls them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// The generic popup window (App.UIPopupWindow): title, text and up to three buttons.
public class UIWindowElement : MonoBehaviour
{
    public Text Title;
    public Text Content;
    public Button LButton;
    public Button MButton;
    public Button RButton;
    public Text LBttnText;
    public Text MBttnText;
    public Text RBttnText;

    public Action LBttnAction { get; private set; }
    public Action MBttnAction { get; private set; }
    public Action RBttnAction { get; private set; }

    public void SetText(UIWindowInfo info)
    {
        Title.text = info.Title;
        Content.text = info.Content;

        setButton(LButton, LBttnText, info.LBActive, info.LBttnText);
        setButton(MButton, MBttnText, info.MBActive, info.MBttnText);
        setButton(RButton, RBttnText, info.RBActive, info.RBttnText);

        // Each call replaces all three actions, even with null values taken from info.
        LBttnAction = info.LBttnAction;
        MBttnAction = info.MBttnAction;
        RBttnAction = info.RBttnAction;
    }

    /// <summary>
    /// The label and its button share one visibility flag, and the label text is set even when both
    /// end up hidden.
    /// </summary>
    void setButton(Button button, Text label, bool active, string text)
    {
        label.text = text;
        label.gameObject.SetActive(active);
        button.gameObject.SetActive(active);
    }
}
