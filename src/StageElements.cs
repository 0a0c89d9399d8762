/*
 * Asset holding stage map prefabs keyed by stage ID, an item box prefab, bonus effect entries
 * keyed by bonus type and a showdown map, with lookups that build an ID-to-map dictionary or find
 * a bonus object by type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StageElements : ScriptableObject
{
  [Serializable]
  public class StageSet
  {
    public int StageID;
    public GameObject StageMapObj;
  }
  [Serializable]
  public class StageItemSet
  {
    public eStageBonus Type;
    public FXDestroySelf StageBonusFX;

    /// <summary>
    /// Gives the GameObject of the bonus effect component, so StageBonusFX must be assigned.
    /// </summary>
    public GameObject GameObject
    {
      get
      {
        return StageBonusFX.gameObject;
      }
    }
  }

  [SerializeField]
  private StageElements.StageSet[] stageMap;
  [SerializeField]
  private GameObject stageItemBox;
  [SerializeField]
  private StageElements.StageItemSet[] stageItem;
  [SerializeField]
  private GameObject showdownMapObj;

  public StageElements.StageSet[] StageMap
  {
    get
    {
      return this.stageMap;
    }
  }

  public GameObject ShowdownMapObj
  {
    get
    {
      return this.showdownMapObj;
    }
  }

  public GameObject StageItemBox
  {
    get
    {
      return this.stageItemBox;
    }
  }

  public StageElements.StageItemSet[] StageItem
  {
    get
    {
      return this.stageItem;
    }
  }

  public Dictionary<int, GameObject> GetStageObjDic()
  {
    Dictionary<int, GameObject> dictionary = new Dictionary<int, GameObject>();
    // Dictionary.Add throws on a repeated StageID, so each stage entry needs a distinct ID.
    foreach (StageElements.StageSet stageSet in this.stageMap)
      dictionary.Add(stageSet.StageID, stageSet.StageMapObj);
    return dictionary;
  }

  public GameObject GetStageBonusItem(eStageBonus _type)
  {
    // Returns the first entry whose type matches, or null when none does.
    foreach (StageElements.StageItemSet stageItemSet in this.stageItem)
    {
      if (stageItemSet.Type == _type)
        return stageItemSet.GameObject;
    }
    return null;
  }
}
