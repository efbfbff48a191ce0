/*
 * Sizes a trigger box in front of the player to the current attack animation and deals melee
 * damage to the live enemies inside it. Enemies join EnemyList on trigger enter and leave on exit.
 * Each Update reshapes the box, then sets Damage from the motor only when NeedKill is assigned
 * (subject to the tutorial gesture) or kill-all mode is on. It passes that damage through
 * MeleeWeaponControl to each listed enemy, plays one hit sound and effect if anything was hurt,
 * and then zeroes Damage.
 */
using UnityEngine;
using System.Collections.Generic;



public class DamageForwardEnemy : MonoBehaviour
{

    private List<GameObject> EnemyList;

    public int Damage;

    //create animation controller variable
    private Animator animatorController;

    private PlayerMotor playerMotor;

    private int[] LastAnimation;

    private int[] CurrentAnimation;


    //set the damage forward enemies varibles
    public GameObject PrefabHitEnemy = null;
    AudioPointer audioPointer;

    MeleeWeaponControl meleeWeaponControl;

    public GameObject NeedKill;

    GameObject hitEffect = null;



    // Use this for initialization
    void Start()
    {
        audioPointer = GetComponent<AudioPointer>();

        animatorController = transform.parent.gameObject.GetComponent<Animator>();

        playerMotor = transform.parent.gameObject.GetComponent<PlayerMotor>();

        meleeWeaponControl = transform.parent.gameObject.GetComponent<MeleeWeaponControl>();

        EnemyList = new List<GameObject>();

        CurrentAnimation = new int[2];
        LastAnimation = new int[2];

    }

    void Update()
    {
        if (PlayerMotor.isCinematic)
            return;

        if (animatorController.layerCount == 0)
            return;

        LastAnimation[0] = CurrentAnimation[0];
        LastAnimation[1] = CurrentAnimation[1];

        CurrentAnimation[0] = animatorController.GetCurrentAnimatorStateInfo(0).nameHash;
        CurrentAnimation[1] = animatorController.GetCurrentAnimatorStateInfo(1).nameHash;


        // The default box is applied first, so states matching none of the checks below keep it;
        // the else-if chain lets only the first matching state apply.
        transform.localScale = new Vector3(2.36f, 5f, 1f);
        transform.localPosition = new Vector3(-0.5f, 2f, 0f);

        // Entries 11 and 12 are read from layer 0, entries 13 to 15 from layer 1.
        if (CurrentAnimation[0] == Animator.StringToHash(PlayerAnimation.ActionAnimations[11]))
        {
            transform.localScale = new Vector3(2.36f, 5f, 1f);
            transform.localPosition = new Vector3(-0.5f, 2f, 0f);
        }
        else
        if (CurrentAnimation[0] == Animator.StringToHash(PlayerAnimation.ActionAnimations[12]))
        {
            transform.localScale = new Vector3(2.2f, 2f, 1f);
            transform.localPosition = new Vector3(-0.5f, -0.25f, 0f);
        }
        else
        if (CurrentAnimation[1] == Animator.StringToHash(PlayerAnimation.ActionAnimations[13]))
        {
            transform.localScale = new Vector3(4.36f, 5f, 1f);
            transform.localPosition = new Vector3(1f, 2f, -1.2f);
        }
        else
        if (CurrentAnimation[1] == Animator.StringToHash(PlayerAnimation.ActionAnimations[14]))
        {
            transform.localScale = new Vector3(4.36f, 5f, 1f);
            transform.localPosition = new Vector3(1f, 2f, 1.2f);
        }
        else
        if (CurrentAnimation[1] == Animator.StringToHash(PlayerAnimation.ActionAnimations[15]))
        {
            transform.localScale = new Vector3(4.36f, 5f, 1f);
            transform.localPosition = new Vector3(-1.33f, 2f, 0f);
        }

		// Damage is enabled when NeedKill is set and either this is not a tutorial, no tutorial
		// gesture exists, or the last gesture is complete.
		if(NeedKill != null && (!playerMotor.isTutorial || TutorialGesture.LastTutorialGesture == null || TutorialGesture.LastTutorialGesture.isComplete))
		{
			//check our damage
			Damage = playerMotor.GetPlayerDamage();
		}
		else
		{
			Damage = 0;
		}

        if (playerMotor.isKillAllMode)
        {
            // Kill-all mode overrides shape and damage: the box is centred with a z extent of four
            // StrafeDelta, e.g. 12 for a StrafeDelta of 3.
            transform.localScale = new Vector3(4.36f, 5f, LevelResourceManager.PlayerParams.StrafeDelta * 4f);
            transform.localPosition = new Vector3(0f, 2f, 0f);

            Damage = playerMotor.GetPlayerDamage();
        }

        // With NeedKill set the loop still runs when the tutorial gate left Damage at 0, and the
        // weapon's own value is still added.
        if(Damage <= 0 && NeedKill == null)
            return;


        bool anyDamage = false;

        //if we have a list of enemies
        for (int i = 0; i < EnemyList.Count; i++)
        {
            //if they exist
            GameObject enemy = EnemyList[i];

            if (enemy == null)
            {
                continue;
            }

            // An enemy counts as hit only when the control has a weapon and DealDamage reports
            // success; a hit enemy is removed and i-- keeps the next one from being skipped.
            if(meleeWeaponControl != null && meleeWeaponControl.weaponStruct.Length > 0 && meleeWeaponControl.DealDamage(enemy, Damage + meleeWeaponControl.GetDamageValue()))
            {
                anyDamage = true;
                
                EnemyList.Remove(enemy);
                i--;
            }

            // NeedKill is cleared after the first non-null entry is processed, whether or not it
            // was hit.
            NeedKill = null;
        }

        if (anyDamage && playerMotor.ModelView != PlayerMotor.ModelViewType.Eagle && !playerMotor.isKillAllMode)
        {
            audioPointer.Play("SwordHit");
            if (meleeWeaponControl != null && meleeWeaponControl.weaponStruct.Length > 0)
            {
                BaseMeleeWeapon baseMeleeWeapon = meleeWeaponControl.weaponStruct[0].baseWeapon as BaseMeleeWeapon;
                // The effect is placed one unit along the box's local negative x.
                baseMeleeWeapon.ShowHitEffect(transform.position + transform.TransformDirection(new Vector3(-1, 0, 0)));
            }else
                if (hitEffect == null)
                {
                    // Without a melee weapon the prefab effect is instantiated only once, since
                    // hitEffect is cached and never cleared here.
                    GameObject effect = Instantiate(PrefabHitEnemy, transform.position + transform.TransformDirection(new Vector3(-1, 0, 0)), Quaternion.identity) as GameObject;
                    effect.name = "HitEffect";
                    hitEffect = effect;
                }
        }

        Damage = 0;
    }

    //when the enemy enters this collider
    void OnTriggerEnter(Collider collider)
    {


        // if enemy MOB
        if (collider.gameObject.tag == "EnemyMOB" )
        {
            //add it to the list of enemies in range
            BaseEnemyAI enemy = collider.gameObject.GetComponent<BaseEnemyAI>();

            // Dead enemies and objects without BaseEnemyAI are not listed.
            if(enemy != null && enemy.Life > 0)
                EnemyList.Add(collider.gameObject);
            
        }
    }

    // When Enemy leaves radius
    void OnTriggerExit(Collider collider)
    {


        //if enemy remove it from the trigger
        if (collider.gameObject.tag == "EnemyMOB")
        {
            EnemyList.Remove(collider.gameObject);

        }
    }
}
