using UnityEngine;

public class ZombieStateLobby_Picked : FSMState
{
	/// <summary>
	/// Enter records the animator's speed and nearly freezes the animation at 0.001, and Exit puts
	/// the recorded speed back.
	/// </summary>
	private float aniSpeed;

	public ZombieStateLobby_Picked(Zombie _owner)
	{
		owner = _owner;
	}
	
	public override void Enter ()
	{
		aniSpeed = owner.Animator.speed;
		owner.Animator.speed = 0.001f;
	}
	
	public override void Doing ()
	{
		//==> not use
	}
	
	public override void Exit ()
	{
		owner.Animator.speed = aniSpeed;
	}
}
