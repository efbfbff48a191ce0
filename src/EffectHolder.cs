/*
 * Holds references to effect GameObjects in public fields for other code to use; it has no logic
 * of its own.
 */
using UnityEngine;

/// <summary>
/// Unity serializes public GameObject fields, so each one can be assigned in the Inspector. Any
/// field left unassigned is null, so code that uses these references should expect that.
/// </summary>
public class EffectHolder : MonoBehaviour {
	public GameObject ShadowEffect;
	public GameObject InvulnerabilityEffect;
	public GameObject MagnetEffect;
	public GameObject KeyEffect;
	public GameObject ShieldEffect;
	public GameObject ManaEffect;
	public GameObject CashEffect;
	public GameObject BagEffect;
	public GameObject BulletTimeEffect;
	public GameObject PlayerDamageEffect;
	public GameObject HealthEffect;
	public GameObject RageEffect;
	public GameObject ExperienceEffect;
	public GameObject EnergyEffect;
	public GameObject HealthDotEffect;
	public GameObject EagleAbilityRageEffect;
	public GameObject ConcentrationRageEffect;
	public GameObject InvulnerabilityRageEffect;
	public GameObject EagleEnterRageEffect;
	public GameObject EagleExitRageEffect;
	public GameObject shadowShapeEffect;
	public GameObject DreamSoul;
	public GameObject ShadowDance;
	public GameObject DragonShield;
}
