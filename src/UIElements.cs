/*
 * Asset gathering UI prefab components for dispatch items, library lines, report lines, tutorial
 * and agreement panels, plus icon tables keyed by invention type, shop product ID and showdown
 * stage ID; read-only properties expose the serialized references and three lookups scan the
 * tables for a sprite.
 */
using System;
using UnityEngine;

public class UIElements : ScriptableObject
{
  /// <summary>
  /// Pairs an invention type with its icon; GetIconInvention matches on Type.
  /// </summary>
  [Serializable]
  public class IconSetInvention
  {
    public eInvention Type;
    public Sprite Icon;
  }

  /// <summary>
  /// Keys an icon by product ID string for GetIconCandyShop.
  /// </summary>
  [Serializable]
  public class IconSetCandyShop
  {
    public string ProductID;
    public Sprite Icon;
  }

  [Serializable]
  public class IconSetShowdown
  {
    public int StageID;
    public Sprite Icon;
  }

  [SerializeField]
  private UIDispatchItem dispatchItem;
  [SerializeField]
  private UILibraryZombieLine libraryZomLine;
  /// <summary>
  /// Normal and boss monster lines use the same component type; which field is read picks the
  /// variant.
  /// </summary>
  [SerializeField]
  private UILibraryMonsterLine libraryMonNormalLine;
  [SerializeField]
  private UILibraryMonsterLine libraryMonBossLine;
  [SerializeField]
  private UIReportDetailLine reportDetailLine;
  [SerializeField]
  private UIElements.IconSetInvention[] iconInvention;
  [SerializeField]
  private UIElements.IconSetCandyShop[] iconCandyShop;
  [SerializeField]
  private UIElements.IconSetShowdown[] iconShowdown;
  [SerializeField]
  private UITutorial tutorial;
  [SerializeField]
  private UIAgreementKR agreementKR;
  [SerializeField]
  private UIAgreementEU agreementEU;
  [SerializeField]
  private Sprite extendLobbySprite;

  public UIDispatchItem DispatchItem
  {
    get
    {
      return this.dispatchItem;
    }
  }

  public UILibraryZombieLine LibraryZomLine
  {
    get
    {
      return this.libraryZomLine;
    }
  }

  public UILibraryMonsterLine LibraryMonNormalLine
  {
    get
    {
      return this.libraryMonNormalLine;
    }
  }

  public UILibraryMonsterLine LibraryMonBossLine
  {
    get
    {
      return this.libraryMonBossLine;
    }
  }

  public UIReportDetailLine ReportDetailLine
  {
    get
    {
      return this.reportDetailLine;
    }
  }

  public UIElements.IconSetInvention[] IconInvention
  {
    get
    {
      return this.iconInvention;
    }
  }

  public UIElements.IconSetCandyShop[] IconCandyShop
  {
    get
    {
      return this.iconCandyShop;
    }
  }

  public UIElements.IconSetShowdown[] IconShowdown
  {
    get
    {
      return this.iconShowdown;
    }
  }

  public UITutorial Tutorial
  {
    get
    {
      return this.tutorial;
    }
  }

  public UIAgreementKR AgreementKR
  {
    get
    {
      return this.agreementKR;
    }
  }

  public UIAgreementEU AgreementEU
  {
    get
    {
      return this.agreementEU;
    }
  }

  public Sprite ExtendLobbySprite
  {
    get
    {
      return this.extendLobbySprite;
    }
  }

  /// <summary>
  /// Linear scan returning the first entry with a matching type, so a later entry with the same
  /// type is never returned; null means no icon is configured.
  /// </summary>
  public Sprite GetIconInvention(eInvention _type)
  {
    foreach (UIElements.IconSetInvention iconSetInvention in this.iconInvention)
    {
      if (iconSetInvention.Type == _type)
        return iconSetInvention.Icon;
    }
    return null;
  }

  /// <summary>
  /// Product IDs compare with C# string equality, which is ordinal and case-sensitive; a null _id
  /// matches only an entry whose ProductID is null.
  /// </summary>
  public Sprite GetIconCandyShop(string _id)
  {
    foreach (UIElements.IconSetCandyShop iconSetCandyShop in this.iconCandyShop)
    {
      if (iconSetCandyShop.ProductID == _id)
        return iconSetCandyShop.Icon;
    }
    return null;
  }

  /// <summary>
  /// Same first-match scan keyed by stage ID, returning null when nothing matches.
  /// </summary>
  public Sprite GetIconShowdown(int _id)
  {
    foreach (UIElements.IconSetShowdown iconSetShowdown in this.iconShowdown)
    {
      if (iconSetShowdown.StageID == _id)
        return iconSetShowdown.Icon;
    }
    return null;
  }
}
