/*
 * Places a regular monster at a random x and in the upper half of the fence, facing roughly
 * downward. It then scrolls the monster down at stage speed until spawnTime has passed, and
 * switches it to Idle.
 */
using UnityEngine;

public class MonsterSpawnPatternNormal : MonsterSpawnPattern
{
	public MonsterSpawnPatternNormal() : base() { }

	// 일반몹
	public override void EnterAction()
	{
		Camera cam = App.Instance.MainCamera;

		// 스폰할 위치의 X 값을 랜덤 지정
		float orthoSize = cam.orthographicSize;
		// x stays within ±orthoSize/2 of world x 0, not of PlayCenter.
		spawnPos.x = (UnityEngine.Random.value - 0.5f) * orthoSize;

        // 스폰할 위치의 Y 값을 랜덤 지정
        float playFenceTop = CommonResources.PlayFence.w;
        float playFenceBttm = CommonResources.PlayFence.z;
        float playFenceHeight = playFenceTop - playFenceBttm;

		float startPointRate = UnityEngine.Random.value;
		// y runs from the fence top (rate 0) down to the fence's middle (rate 1).
		spawnPos.y = playFenceTop - (playFenceHeight * startPointRate * 0.5f);

		spawnPos.z = 0.01f;


		// 외야 안쪽으로 들어가면서 치도록 방향을 정해줌
		var dir = new Vector3( UnityEngine.Random.value - 0.5f, -1.0f, 0f ).normalized;
		owner.SetFaceDir( dir );


		// 연산결과를 토대로 몬스터의 위치를 초기화
		owner.transform.position = spawnPos;
		owner.Animator.SetBool( "IsMove", false );
		owner.Animator.Play( "Idle" );

		elapseTime = UnityEngine.Random.value * 0.33f;
		// spawnTime is 1 to 3 s, and higher spawns wait longer. Example: a rate of 0.5 gives y =
		// top - height×0.25 and a wait of 2 s. elapseTime starts up to 0.33 s ahead.
		spawnTime = 1f + (1f - startPointRate) * 2f;
	}

	public override void DoingAction()
	{
		Vector3 pos = owner.transform.position;
		pos.y -= CommonResources.StageSpeed * Time.deltaTime;
		owner.transform.position = pos;

		elapseTime += Time.deltaTime;
		if ( elapseTime > spawnTime )
		{
			owner.SetCurrentState( ePawnState.Idle );
		}
	}

	public override void ExitAction() { }
}
