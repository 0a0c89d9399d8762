using UnityEngine;

/// <summary>
/// Base for the walking behaviours run by a monster's Move state; CacheValues must be called
/// before any action.
/// </summary>
public abstract class MonsterMovePattern
{
	protected Monster owner = null;
	protected Vector2 currPos;
	protected Vector2 targetPos;
	protected Vector2 centerPos;
	/// <summary>
	/// Length of one walk step.
	/// </summary>
	protected float stepLength = 1.5f;
	protected float elapsedTime = 0f;


	public abstract void EnterAction();
	public abstract void DoingAction();
	public abstract void ExitAction();

	protected MonsterMovePattern() { }

	public void CacheValues( Monster _mon )
	{
		owner = _mon;
		centerPos = CommonResources.PlayCenter;
	}
}
