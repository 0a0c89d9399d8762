using UnityEngine;

/// <summary>
/// One state of a pawn's finite-state machine; the pawn calls Enter, then Doing every frame, then Exit.
/// </summary>
public abstract class FSMState
{
	protected Pawn owner;

	public abstract void Enter();
	public abstract void Doing();
	public abstract void Exit();

	public virtual void OnCollisionEnter( Collision2D coll ) { }
}
