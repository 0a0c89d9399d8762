/*
 * Maps integer IDs to monster prefabs through two serialized lists, one for regular monsters and
 * one for bosses. GetPrefab and GetBossPrefab scan their list linearly and return the prefab of
 * the first entry whose ID matches. CheckIDValid walks each list looking for IDs that appear more
 * than once. Because lookups stop at the first match, an ID repeated in a list resolves to the
 * earliest entry.
 */
using UnityEngine;

[System.Serializable]
public class MonsterElements : ScriptableObject 
{
	[SerializeField] private MonsterPartsSet[] partsSet;
	public MonsterPartsSet[] PartList{ get { return partsSet; } }

	[SerializeField] private MonsterPartsSet[] bossPartsSet;
	public MonsterPartsSet[] BossPartList{ get { return bossPartsSet; } }

	[System.Serializable] 
	public class MonsterPartsSet { 
		public int ID;
		public GameObject Prefab;
	};

	public void CheckIDValid()
	{
		// Each entry is compared against the whole list, itself included, so a unique ID gives a
		// count of exactly 1 and only a shared ID pushes it above 1. For a list with IDs {3, 5,
		// 3}, both entries with ID 3 reach a count of 2. The work is quadratic in the list length.
		for(int i=0; i<partsSet.Length; i++)
		{
			int overlapCheckCount = 0;
			MonsterPartsSet curSet = partsSet[i];
			foreach(MonsterPartsSet set in partsSet)
			{
				if(curSet.ID == set.ID)
				{
					overlapCheckCount++;
					
					if( overlapCheckCount > 1 )
					{
					}
				}
			}
		}
		
		for(int i=0; i<bossPartsSet.Length; i++)
		{
			int overlapCheckCount = 0;
			MonsterPartsSet curSet = bossPartsSet[i];
			foreach(MonsterPartsSet set in bossPartsSet)
			{
				if(curSet.ID == set.ID)
				{
					overlapCheckCount++;
					
					if( overlapCheckCount > 1 )
					{
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns null when no entry in PartList has the given ID.
	/// </summary>
	public GameObject GetPrefab( int id )
	{
		GameObject prefab = null;
		foreach(MonsterPartsSet set in PartList)
		{
			if(set.ID == id)
			{
				prefab = set.Prefab;
				break;
			}
		}

		return prefab;
	}

	/// <summary>
	/// Searches BossPartList only. A boss ID looked up through GetPrefab would not be found unless
	/// the regular list has the same ID.
	/// </summary>
	public GameObject GetBossPrefab( int id )
	{
		GameObject prefab = null;
		foreach(MonsterPartsSet set in BossPartList)
		{
			if(set.ID == id)
			{
				prefab = set.Prefab;
				break;
			}
		}
		
		return prefab;
	}
}
