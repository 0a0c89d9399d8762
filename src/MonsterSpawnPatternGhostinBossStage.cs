/*
 * Spawns a boss-stage ghost by tweening it with LeanTween along a Bezier path, for 1.6 s, to a
 * random point left or right of center and several units lower. The collider stays off during the
 * flight. The completion callback turns the collider back on, shows the idle animation and
 * switches to Idle, unless the owner is gone or already dead. The tween drives all the motion, so
 * DoingAction and ExitAction are empty.
 */
using UnityEngine;
using System;

public class MonsterSpawnPatternGhostInBossStage : MonsterSpawnPattern
{
	private const float SPAWN_MOVE_DURATION = 1.6f;

	public MonsterSpawnPatternGhostInBossStage() : base() { }


	// 보스전 유령 스폰
	public override void EnterAction()
	{
		// Reseeds Unity's global random generator from its own sequence, so ghosts spawned in one
		// clock tick still land apart and later Random calls follow from the game's own seed.
		UnityEngine.Random.InitState(UnityEngine.Random.Range(int.MinValue, int.MaxValue));

		var startRandRate = UnityEngine.Random.value;
		var endPosition_X = 0f;
		var endPosition_Y = 0f;

		// The width is PlayFence.y minus PlayFence.x, maxWidth is a quarter of it and fwHalf an
		// eighth. Example: x = -4 and y = 4 give a width of 8, maxWidth 2 and fwHalf 1, so the
		// left band runs from center-3 to center-1.
		var maxWidth = (CommonResources.PlayFence.y - CommonResources.PlayFence.x) * 0.5f * 0.5f;
		var fwHalf = maxWidth * 0.5f;

		CircleCollider2D coll2d = owner.GetComponent<CircleCollider2D>();
		coll2d.enabled = false;


		if (startRandRate < 0.5f)
		{
			endPosition_X = UnityEngine.Random.Range( CommonResources.PlayCenter.x - (maxWidth + fwHalf), CommonResources.PlayCenter.x - fwHalf  );
		}
		else
		{
			endPosition_X = UnityEngine.Random.Range( CommonResources.PlayCenter.x + fwHalf, CommonResources.PlayCenter.x + (maxWidth + fwHalf));
		}
		endPosition_Y = UnityEngine.Random.Range(3f, 7f);

		var fheight = 1.3f;


		// endPosition_X serves as the x of the facing vector and, below, as an x offset from the
		// current position.
		var targetDir = new Vector2( endPosition_X, -1 ).normalized;
		owner.SetFaceDir( targetDir );



		// The path rises by fheight, moves sideways by endPosition_X and then drops endPosition_Y
		// (3 to 7). The two middle control points are equal.
		Vector3 pos1 = new Vector3(owner.transform.position.x,				 owner.transform.position.y + fheight );
		Vector3 pos2 = new Vector3(owner.transform.position.x + endPosition_X, owner.transform.position.y + fheight );
		Vector3 pos3 = new Vector3(owner.transform.position.x + endPosition_X, owner.transform.position.y + fheight );
		Vector3 pos4 = new Vector3(owner.transform.position.x + endPosition_X, owner.transform.position.y + fheight - endPosition_Y );

		LTBezierPath ltPath = new LTBezierPath( new Vector3[] { pos1, pos2, pos3, pos4 } );
		LeanTween.move(owner.gameObject, ltPath.pts, SPAWN_MOVE_DURATION).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
		{
            // Covers an owner that was destroyed or killed during the flight; the collider then
            // stays off.
            if ((owner == null) || owner.CurrentState == ePawnState.Death)
			{
				return;
			}

			coll2d.enabled = true;

			owner.Animator.SetBool( "IsMove", false );
			owner.Animator.Play( "Idle" );

			owner.SetCurrentState( ePawnState.Idle );
		});
	}

	public override void DoingAction() { }

	public override void ExitAction() { }

}
