/*
 * Move pattern that never moves: entering it at once sends the owner back to Idle.
 */
using UnityEngine;

public class MonsterMovePatternNoMove : MonsterMovePattern
{
	public MonsterMovePatternNoMove() : base() { }

	public override void EnterAction()
	{
		owner.SetCurrentState( ePawnState.Idle );
	}

	public override void DoingAction() { }

	public override void ExitAction() { }
}
