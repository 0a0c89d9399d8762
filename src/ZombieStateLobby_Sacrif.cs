/*
 * Hides the zombie's GameObject when the state is entered and does nothing further.
 */
using UnityEngine;

public class ZombieStateLobby_Sacrif : FSMState
{
	public ZombieStateLobby_Sacrif(Zombie _owner)
	{
		owner = _owner;
	}
	
	public override void Enter ()
	{
		owner.gameObject.SetActive( false );
	}
	
	public override void Doing ()
	{
		//==> not use
	}
	
	public override void Exit ()
	{
	}
}
