/*
 * Puts the owner at the play-area center, shows the idle animation and switches straight to Idle,
 * so the per-frame and exit steps have nothing to do.
 */
using UnityEngine;

public class MonsterSpawnPatternCenterSpawnNoMove : MonsterSpawnPattern
{
	public MonsterSpawnPatternCenterSpawnNoMove() : base() { }


	// 중앙 스폰, 이동 없음
	public override void EnterAction()
	{
		// Built from a Vector2, so z is 0.
		spawnPos = new Vector2( CommonResources.PlayCenter.x, CommonResources.PlayCenter.y );
		owner.transform.position = spawnPos;
		owner.Animator.SetBool( "IsMove", false );
		owner.Animator.Play( "Idle" );

		owner.SetCurrentState( ePawnState.Idle );
	}

	public override void DoingAction() { }

	public override void ExitAction() { }
}
