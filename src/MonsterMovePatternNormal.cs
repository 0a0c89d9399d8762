using UnityEngine;

public class MonsterMovePatternNormal : MonsterMovePattern
{
	public MonsterMovePatternNormal() : base() { }

	public override void EnterAction()
	{
		currPos = owner.transform.position;
		targetPos = owner.transform.position;

		// The new target is a random offset of up to one stepLength either way in x, and from a quarter
		// stepLength below to three quarters stepLength above in y.
		targetPos.x += (UnityEngine.Random.value - 0.5f) * 2.0f * stepLength;
		targetPos.y += (UnityEngine.Random.value - 0.25f) * 1.0f * stepLength;

		float margin = 0.5f;
		// If the offset leaves the fence (with a 0.5 margin), the monster heads toward a random
		// point near centerPos instead, but still travels only stepLength from where it stands.
		if ( !CommonResources.IsPositionInFence( targetPos, margin ) )
		{
			targetPos = centerPos;
			targetPos.x += (UnityEngine.Random.value - 0.5f) * 2.0f * 2f;
			targetPos.y += (UnityEngine.Random.value - 0.5f) * 2.0f * 3f;


			Vector2 distDir = (targetPos - currPos).normalized;
			targetPos = currPos + distDir * stepLength;
		}
		if ( !CommonResources.IsPositionInFence( targetPos, 0f ) )
		{
		}


		elapsedTime = 0f;
		owner.SetFaceDir( (targetPos - currPos).normalized );
	}

	public override void DoingAction()
	{
		elapsedTime += Time.deltaTime;
		Vector3 dir = owner.FaceDir;
		// Each frame the facing is tilted down by an eighth of the stage speed and renormalised,
		// so the monster drifts with the scrolling stage while it walks.
		float stgSpd = CommonResources.StageSpeed * 0.125f;
		dir.y -= stgSpd;
		dir.Normalize();
		var moveAmount = dir * Time.deltaTime * owner.MoveSpeed;
		var moveToPos = (Vector2)(owner.transform.position + moveAmount);
		owner.transform.position = moveToPos;
		currPos = owner.transform.position;

		// Arrival counts as within 0.5 units of the target; the downward drift can carry it past,
		// so it may never stop here.
		if ((targetPos - currPos).magnitude < 0.5f )
		{
			owner.SetCurrentState( ePawnState.Idle );
		}
	}

	public override void ExitAction()
	{
	}
}
