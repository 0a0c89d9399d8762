using System;

// What the popup window (UIWindowElement) shows: texts, three buttons, their actions and size.
public class UIWindowInfo
{
    public string Title;
    public string Content;
    public string LBttnText;
    public string MBttnText;
    public string RBttnText;
    public bool LBActive;
    public bool MBActive;
    public bool RBActive;
    public bool UseMargin;
    public bool IsQuitGameWindow;
    public Action LBttnAction;
    public Action MBttnAction;
    public Action RBttnAction;
    public Action BackAction;
    public int WidthSize;
    public int HeightSize;
    public int MarginPos;
}
