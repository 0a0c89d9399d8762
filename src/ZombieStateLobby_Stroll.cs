/*
 * Keeps an idle lobby zombie wandering near where it entered the state. Two delegates alternate as
 * the current pattern. The idle pattern waits a random time, and the move pattern lerps toward
 * aroundPos until within 0.1. When the active pattern returns true, Doing picks the next pattern:
 * inside the fence, about 30 percent move and 70 percent idle again. A zombie whose spawn point
 * lies outside LobbyFence is steered toward LobbyCenter with faster moves until a target lands
 * inside.
 */
using UnityEngine;
using System;

public class ZombieStateLobby_Stroll : FSMState
{
	private float elapedTime;
	private const float aroundRange = 0.33f;
	private Vector2 aroundPos;
	private Vector3 spawnedPos;
	private float idiotTime = 3f;
	private Func<bool> strollPattern;
	private Func<bool> strollPattern_Move, strollPattern_Idle;
	private bool outOfFence;

	public ZombieStateLobby_Stroll(Zombie _owner)
	{
		owner = _owner;
	}

	public override void Enter ()
	{
		elapedTime = 0f;
		spawnedPos = owner.transform.position;
	
		//초기 정렬
		owner.transform.rotation = Quaternion.Euler( Vector3.zero );
		owner.SetFaceDir( new Vector3((UnityEngine.Random.value - 0.5f), -1f, 0f).normalized );
	
		// The field is rescaled in place, so its value carries over between entries. The first
		// entry draws a value in [0, 3), and later entries scale whatever value the previous
		// stroll left.
		idiotTime = UnityEngine.Random.value * idiotTime;

		strollPattern_Move = ()=>{

			// Out of the fence the lerp rate is 1.2 × deltaTime; inside it is 0.33 × deltaTime, so
			// homing moves are visibly faster.
			float lerpRate = outOfFence? Time.deltaTime * 1.2f : Time.deltaTime * aroundRange;
			owner.transform.position = Vector3.Lerp( owner.transform.position, aroundPos, lerpRate );
			Vector2 curPos = owner.transform.position;
			if((aroundPos - curPos).magnitude < 0.1f)
			{
				owner.Animator.speed = CommonResources.GetTotalSpeedBuff();
				return true;
			}

			return false;
		};

		strollPattern_Idle = ()=>{
			elapedTime += Time.deltaTime;
			// After idiotTime passes, the idle ends with a 50 percent chance each frame, so the
			// actual wait runs a little past the timer.
			if( elapedTime > idiotTime && UnityEngine.Random.value > 0.5f )
			{
				elapedTime = 0f;
				owner.Animator.speed = CommonResources.GetTotalSpeedBuff();
				return true;
			}

			return false;
		};

		owner.Animator.Play( "Idle" );
		owner.Animator.speed = 0.75f * CommonResources.GetTotalSpeedBuff();
		calcNewAroundPos();
		strollPattern = outOfFence? strollPattern_Move : strollPattern_Idle;
	}
	
	public override void Doing ()
	{
		if(strollPattern())
		{
			owner.Animator.speed = 0.75f * CommonResources.GetTotalSpeedBuff();

			// Random.value above 0 is almost certain, so a zombie outside the fence nearly always
			// picks another move toward the centre.
			float chance = outOfFence? 0f : 0.7f;
			if(UnityEngine.Random.value > chance)
			{
				owner.Animator.Play( "Move" );
				calcNewAroundPos();
				strollPattern = strollPattern_Move;
			}
			else
			{
				owner.SetFaceDir( new Vector3((UnityEngine.Random.value - 0.5f), -1f, 0f).normalized );
				owner.Animator.Play( "Idle" );
				// Each new idle can lengthen the wait by up to its current value. For example, 1 s
				// becomes something between 1 and 2 s, so idle waits tend to grow over a long
				// stroll.
				idiotTime = idiotTime + (UnityEngine.Random.value * idiotTime);
				strollPattern = strollPattern_Idle;
			}
		}
	}
	
	public override void Exit ()
	{
		owner.Animator.speed = CommonResources.GetTotalSpeedBuff();
	}

	private void calcNewAroundPos()
	{
		Vector2 curPos = owner.transform.position;

		// LobbyFence is read as x = min X, y = max X, z = min Y, w = max Y.
		if(spawnedPos.x < CommonResources.LobbyFence.x || spawnedPos.x > CommonResources.LobbyFence.y || 
		   spawnedPos.y < CommonResources.LobbyFence.z || spawnedPos.y > CommonResources.LobbyFence.w)
		{
			// The step is 0.33 × 1.5 = 0.495 units toward LobbyCenter. spawnedPos is moved there
			// so the next call tests the fence from the new point.
			aroundPos = curPos + (((Vector2)CommonResources.LobbyCenter - curPos).normalized * aroundRange * 1.5f);
			spawnedPos = aroundPos;
			outOfFence = true;
		}
		else
		{
			outOfFence = false;
			float x = (UnityEngine.Random.value - 0.5f) * 2f * aroundRange;
			float y = (UnityEngine.Random.value - 0.5f) * 2f * aroundRange;
			// Inside the fence the new target is within ±0.33 on each axis of spawnedPos, not of
			// the current position, so the zombie stays near its anchor.
			aroundPos = spawnedPos + new Vector3( x, y, 0f );
		}

		Vector2 stroll = aroundPos - curPos;
		owner.SetFaceDir( stroll );
	}
}
