/*
 * Holds editor-assigned references to effect prefabs, UI pieces and boss objects in one
 * ScriptableObject asset. Other code reads them through read-only properties. Each property
 * returns its private serialized field unchanged, so the assigned references can be swapped in the
 * asset but not replaced at runtime through these properties. A field that was never assigned in
 * the asset reads as null.
 */
using UnityEngine;

[System.Serializable]
public class FXElements : ScriptableObject 
{
	/// <summary>
	/// Rocket, damage and death effects use the FXDeactiveSelf type, while the composite and boss
	/// effects below use FXDestroySelf; a caller instantiating one gets whichever behaviour that
	/// prefab's component carries.
	/// </summary>
	[SerializeField] private FXDeactiveSelf zomRocketFX;
	public FXDeactiveSelf ZomRocketFX{ get { return zomRocketFX; } }

	[SerializeField] private FXDeactiveSelf zomDeriveRocketFX;
	public FXDeactiveSelf ZomDeriveRocketFX{ get { return zomDeriveRocketFX; } }

	[SerializeField] private FXDeactiveSelf monDamagedFX;
	public FXDeactiveSelf MonDamagedFX{ get { return monDamagedFX; } }

	[SerializeField] private FXDeactiveSelf monDeathFX;
	public FXDeactiveSelf MonDeathFX{ get { return monDeathFX; } }

	[SerializeField] private FXDestroySelf compositeFX;
	public FXDestroySelf CompositeFX{ get { return compositeFX; } }

	[SerializeField] private FXDestroySelf upgradeCompositeFX;
	public FXDestroySelf UpgradeCompositeFX{ get { return upgradeCompositeFX; } }

	[SerializeField] private FXLobbyAutoComposite autoCompositeFX;
	public FXLobbyAutoComposite AutoCompositeFX{ get { return autoCompositeFX; } }

	/// <summary>
	/// Plain GameObject rather than an effect component, like BossShieldFX and
	/// BossRadiowaveStaffElectricTower, so callers get no typed component from these properties.
	/// </summary>
	[SerializeField] private GameObject zombieLockObject;
	public GameObject ZombieLockObject{ get { return zombieLockObject; } }

	[SerializeField] private FXDeactiveSelf zombieLockFX;
	public FXDeactiveSelf ZombieLockFX{ get { return zombieLockFX; } }

	[SerializeField] private FXDeactiveSelf zombieUnLockFX;
	public FXDeactiveSelf ZombieUnLockFX{ get { return zombieUnLockFX; } }

	/// <summary>
	/// The coin, candy, info text, HP gauge and attack count entries are UI component references
	/// kept beside the effects in the same asset.
	/// </summary>
	[SerializeField] private UIGoldCoin goldCoin;
	public UIGoldCoin GoldCoin{ get { return goldCoin; } }

	[SerializeField] private UICandy candy;
	public UICandy Candy{ get { return candy; } }

	/// <summary>
	/// All five trait entries share the ZombieTraitAffect type and differ only in which asset
	/// reference each returns.
	/// </summary>
	[SerializeField] private ZombieTraitAffect zombieSplashFX;
	public ZombieTraitAffect ZombieSplashFX{ get { return zombieSplashFX; } }

	[SerializeField] private ZombieTraitAffect zombieCrossSplashFX;
	public ZombieTraitAffect ZombieCrossSplashFX{ get { return zombieCrossSplashFX; } }

	[SerializeField] private ZombieTraitAffect zombieDeathTraitFX;
	public ZombieTraitAffect ZombieDeathTraitFX{ get { return zombieDeathTraitFX; } }

	[SerializeField] private ZombieTraitAffect zombieDotDamageFX;
	public ZombieTraitAffect ZombieDotDamageFX{ get { return zombieDotDamageFX; } }

	[SerializeField] private ZombieTraitAffect zombieExploDeathFX;
	public ZombieTraitAffect ZombieExploDeathFX{ get { return zombieExploDeathFX; } }

	[SerializeField] private UITextMeshShadow zombieInfoText;
	public UITextMeshShadow ZombieInfoText{ get { return zombieInfoText; } }

	[SerializeField] private UIHPBar gauge;
	public UIHPBar Gauge{ get { return gauge; } }

	[SerializeField] private UIAttackCount attackCount;
	public UIAttackCount AttackCount{ get { return attackCount; } }

	[SerializeField] private FXDestroySelf bossPushFx;
	public FXDestroySelf BossPushFX { get { return bossPushFx; } }

	[SerializeField] private FXDestroySelf bossSummonsMonsterFX;
	public FXDestroySelf BossSummonsMonsterFX { get { return bossSummonsMonsterFX; } }

	[SerializeField] private FXDestroySelf bossInstantDeathFX;
	public FXDestroySelf BossInstantDeathFX { get { return bossInstantDeathFX; } }

	[SerializeField] private FXDestroySelf bossElectricWholeZombieFX;
	public FXDestroySelf BossElectricWholeZombieFX { get { return bossElectricWholeZombieFX; } }

	[SerializeField] private FXDestroySelf bossBurnToZombieFX;
	public FXDestroySelf BossBurnToZombieFX { get { return bossBurnToZombieFX; } }

	[SerializeField] private FXDestroySelf bossWarpFX;
	public FXDestroySelf BossWarpFX { get { return bossWarpFX; } }

	[SerializeField] private GameObject bossShieldFX;
	public GameObject BossShieldFX { get { return bossShieldFX; } }

	[SerializeField] private FXDestroySelf bossSmokeFX;
	public FXDestroySelf BossSmokeFX { get { return bossSmokeFX; } }

	[SerializeField] private FXDestroySelf bossClearFX;
	public FXDestroySelf BossClearFX { get { return bossClearFX; } }

	[SerializeField] private GameObject bossRadiowaveStaffElectricTower;
	public GameObject BossRadiowaveStaffElectricTower { get { return bossRadiowaveStaffElectricTower; } }

	[SerializeField] private FXDestroySelf overloadCompositeFX;
	public FXDestroySelf OverloadCompositeFX { get { return overloadCompositeFX; } }

	[SerializeField] private FXDestroySelf bossRedHoodPushToZombieFX;
	public FXDestroySelf BossRedHoodPushToZombieFX { get { return bossRedHoodPushToZombieFX; } }

	[SerializeField] private FXDestroySelf bossRedHoodMoveFX;
	/// <summary>
	/// The property is spelled BossRedHoddMoveFX while the field is bossRedHoodMoveFX; callers must
	/// use the property spelling.
	/// </summary>
	public FXDestroySelf BossRedHoddMoveFX { get { return bossRedHoodMoveFX; } }

	[SerializeField] private FXDestroySelf bossPhantomShipPushToZombieFX;
	public FXDestroySelf BossPhantomShipPushToZombieFX { get { return bossPhantomShipPushToZombieFX; } }

	/// <summary>
	/// The BossJosajang reference is exposed with the short property name BossJo.
	/// </summary>
	[SerializeField] private BossJosajang bossJo;
	public BossJosajang BossJo { get { return bossJo; } }
}
