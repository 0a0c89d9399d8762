/*
 * Base for the spawn behaviours run by the spawn state. CacheValues must set owner before
 * EnterAction runs. DoingAction is then called each frame, and ExitAction when the state is left.
 */
using UnityEngine;

public abstract class MonsterSpawnPattern
{
	protected Monster owner = null;
	protected Vector3 spawnPos = Vector3.zero;

	protected float elapseTime = 0f;
	protected float spawnTime = 0f;
	protected const float spawnSpeed = 2f;
	/// <summary>
	/// Seconds assigned to a boss's StateDuration once it has spawned.
	/// </summary>
	protected float bossEntranceFreezeTime = 20f;


	public abstract void EnterAction();
	public abstract void DoingAction();
	public abstract void ExitAction();

	protected MonsterSpawnPattern() { }

	public void CacheValues( Monster _mon )
	{
		owner = _mon;
	}
}
