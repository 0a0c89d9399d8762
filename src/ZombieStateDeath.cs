/*
 * Death state for a zombie. It turns off the collider and plays the Death animation and a random
 * dying sound. When the Death animation finishes, it hides the zombie and resets its Legs scale.
 * It then reports the zombie dead, either at once or after its death trait finishes.
 */
using UnityEngine;

public class ZombieStateDeath : FSMState
{
	private Zombie zombie;


	public ZombieStateDeath(Zombie _owner) : base()
	{
		owner = _owner;
		zombie = _owner;
	}

	public override void Enter()
	{
		Animator owner_anim = owner.Animator;

		zombie.ZomCollider.enabled = false;


        owner_anim.SetBool( "Alive", false );
		owner_anim.Play( "Death" );

		System.Action canceler = null;
		// canceler holds the unsubscribe action and is called only inside regDead, so the handler
		// stays subscribed until the zombie is reported dead.
		canceler = owner.OnFinishAnimeState.Subscribe( (state) =>
		{
			if( state != ePawnState.Death ) return;

			zombie.gameObject.SetActive( false );						// 한번 소멸시키고

			Transform legs = Util.FindChild( owner.transform, "Legs" );	// 다리를 원상복귀 시킨다
			legs.localScale = Vector3.one;

            System.Action regDead = () =>
            {
                CommonResources.DeadZombie(zombie);
                canceler();
            };


            if (zombie.HasTraitDeathAffect == false)
            {
                regDead();
            }
            else
            {
                zombie.OnFinishDeadTypeTrait.Subscribe(() =>
                {
                    regDead();
                });

                zombie.TraitDeathAffect();
            }
		} );


		// 죽으면서 내는 소리
	    App.Instance.Sound.Fx.Play( eSFXType.Battle, string.Format( "Battle_ZombieDying{0}", Random.Range( 0, 3 )) );
	}


	public override void Doing()
	{
	}

	public override void Exit()
	{
	}
}
