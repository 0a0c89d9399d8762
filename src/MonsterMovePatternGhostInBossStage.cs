/*
 * Moves a ghost monster in the boss stage toward a random nearby point, with a downward drift tied
 * to the stage speed. EnterAction picks the point and keeps it inside the boss fence, measured
 * from the boss's y or from the play center when no BossPhantomShip is found. It then aims the
 * owner at that point. DoingAction moves the owner each frame until it is within 0.5 units of the
 * point, then returns it to Idle.
 */
using UnityEngine;

public class MonsterMovePatternGhostInBossStage : MonsterMovePattern
{
    /// <summary>
    /// Y reference for the fence check; it is looked up again on every EnterAction.
    /// </summary>
    private float bossWallY = 0f;


    public MonsterMovePatternGhostInBossStage() : base() { }

    public override void EnterAction()
    {
        currPos = owner.transform.position;
        targetPos = owner.transform.position;

        targetPos.x += (Random.value - 0.5f) * 2f * stepLength;
        // The y offset runs from 1.5 stepLength below to 0.5 stepLength above, so ghosts mostly wander downward,
        // away from the boss.
        targetPos.y += (Random.value - 0.75f) * 2f * stepLength;

        BossPhantomShip bossPS = null;
        // Only the first monster with a boss ID is checked; if it is not a BossPhantomShip, the
        // `as` cast gives null and the play center's y is used.
        foreach (Monster mon in CommonResources.CurrentMonsters)
        {
            if (CommonResources.IsBossID(mon.MonsterID))
            {
                bossPS = mon as BossPhantomShip;
                break;
            }
        }
        if (bossPS == null)
            bossWallY = CommonResources.PlayCenter.y;
        else
            bossWallY = bossPS.transform.position.y;

        // The collider radius is the margin, so the whole circle must fit inside the fence.
        float radius = base.owner.GetComponent<CircleCollider2D>().radius;
        if (!CommonResources.IsPositionInBossFence(bossWallY, targetPos, radius))
        {
            targetPos = centerPos;
            // The fallback point lies within ±2 of centerPos in x and from 1.5 below to 0.5 above
            // it in y.
            targetPos.x += (Random.value - 0.5f) * 2.0f * 2f;
            targetPos.y += (Random.value - 0.75f) * 1.0f * 2f;


            Vector2 distDir = (targetPos - currPos).normalized;
            // The fallback only gives a direction; the step length stays stepLength from the current
            // position.
            targetPos = currPos + distDir * stepLength;
        }
        owner.DEBUG_targetPosByDrawLine = targetPos;


        if (!CommonResources.IsPositionInBossFence(bossWallY, targetPos, 0f))
        {
        }


        elapsedTime = 0f;
        owner.SetFaceDir((targetPos - currPos).normalized);
    }

    public override void DoingAction()
    {
        elapsedTime += Time.deltaTime;
        // FaceDir is set once in EnterAction and is not re-aimed here. Subtracting StageSpeed×0.25
        // from y and then normalizing bends the path downward but keeps the speed at MoveSpeed.
        // Example: FaceDir (1,0) with StageSpeed 4 gives (1,-1), which normalizes to about
        // (0.707,-0.707).
        Vector3 dir = owner.FaceDir;
        float stgSpd = CommonResources.StageSpeed * 0.25f;
        dir.y -= stgSpd;
        dir.Normalize();
        var moveAmount = dir * Time.deltaTime * owner.MoveSpeed;
        var moveToPos = (Vector2)(owner.transform.position + moveAmount);
        owner.transform.position = moveToPos;
        currPos = owner.transform.position;


        if ((targetPos - currPos).magnitude < 0.5f)
        {
            owner.SetCurrentState(ePawnState.Idle);
        }


    }

    public override void ExitAction() { }
}
