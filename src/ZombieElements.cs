/*
 * Asset listing zombie part prefabs by ID and building a parallel icon table from each prefab's
 * "HeadSpriteDown" child; CreateZombieIcon, called directly or through CheckIDValid, must run
 * before GetIcon, because the icon array is not serialized and stays null until then.
 */
using System;
using UnityEngine;

[Serializable]
public class ZombieElements : ScriptableObject
{
  public class ZombieIcon
  {
    public int ID;
    public Sprite Icon;
  }

  [Serializable]
  public class ZombiePartsSet
  {
    public int ID;
    public GameObject Prefab;
  }

  [SerializeField]
  private ZombieElements.ZombiePartsSet[] partsSet;
  private ZombieElements.ZombieIcon[] icon;

  public ZombieElements.ZombiePartsSet[] PartList
  {
    get
    {
      return this.partsSet;
    }
  }

  public void CheckIDValid()
  {
    int index = 0;
    while (index < this.partsSet.Length)
    {
      int overlapCheckCount = 0;
      ZombieElements.ZombiePartsSet curSet = this.partsSet[index];
      foreach (ZombieElements.ZombiePartsSet set in this.partsSet)
      {
        if (curSet.ID == set.ID && ++overlapCheckCount > 1)
        {
        }
      }
      ++index;
    }
    this.CreateZombieIcon();
  }

  public void CreateZombieIcon()
  {
    this.icon = new ZombieElements.ZombieIcon[this.partsSet.Length];
    for (int index = 0; index < this.partsSet.Length; ++index)
    {
      this.icon[index] = new ZombieElements.ZombieIcon();
      this.icon[index].ID = this.partsSet[index].ID;
      // Each icon keeps its part's ID; the sprite comes from the SpriteRenderer on the child that
      // Util.FindChild finds, and stays null when the search returns null.
      Transform child = Util.FindChild(this.partsSet[index].Prefab.transform, "HeadSpriteDown");
      if (child != null)
      {
        this.icon[index].Icon = child.GetComponent<SpriteRenderer>().sprite;
      }
    }
  }

  /// <summary>
  /// Returns the first prefab whose ID matches, or null if none does.
  /// </summary>
  public GameObject GetPrefab(int id)
  {
    GameObject gameObject = null;
    foreach (ZombieElements.ZombiePartsSet zombiePartsSet in this.PartList)
    {
      if (zombiePartsSet.ID == id)
      {
        gameObject = zombiePartsSet.Prefab;
        break;
      }
    }
    return gameObject;
  }

  public Sprite GetIcon(int id)
  {
    foreach (ZombieElements.ZombieIcon zombieIcon in this.icon)
    {
      if (zombieIcon.ID == id)
        return zombieIcon.Icon;
    }
    return null;
  }
}
