using UnityEngine;
using System.Collections;

public class BaseEnemyAnimation : MonoBehaviour
{
    /// <summary>
    /// The values index ActionAnimations and are stored in the animator's "State" integer, so the
    /// order of the two must match.
    /// </summary>
    public enum Action
    {
        Run = 0,            // Бег
        AttackWide = 1,     // Атака на уровень глаз
        AttackTop = 2,		// Атака в верху
        Idle = 3,           // Ничего не делать
        MiddleJump = 4,     // Прыжок средний
        SubRoll = 5,        // под зиглем 
        SlowStrafeLeft = 6, // медленный бег бег в лево
        SlowStrafeRight = 7, // медленный бег бег в право
        ContrAtackLeft01 = 8,
        ContrAtackLRight01 = 9,
        MoveContrAtackLeft01 = 10,
        MoveContrAtackLRight01 = 11,
        AttackNear = 12,		// удар снизу
        FakeAttack = 13,		// фэйковый удар снизу (Нужно для стен)
        DownAttack = 14,		// атака сверху вниз
    }

    // соответствие состояния и анимации
    public static string[] ActionAnimations = { "Base Layer.Run", 
                                                  "Attacks.attack_wide", 
                                                  "Attacks.attack_top", 
                                                  "Base Layer.Idle",
                                                  "Base Layer.MidleJump",
                                                  "Base Layer.SubRoll",
                                                  "Base Layer.SlowStrafeLeft",
                                                  "Base Layer.SlowStrafeRight",
                                                  "Attacks.ContrAtackLeft01",
                                                  "Attacks.ContrAtackLRight01",
                                                  "Attacks.MoveContrAtackLeft01",
                                                  "Attacks.MoveContrAtackLRight01",
                                                  "Attacks.attack_top",
                                                  "Base Layer.FakeAttack",
                                                  "Attacks.DownAttack"};
    
	// контроллер состояний анимации преследователя ...
    protected BaseEnemyMotor baseEnemyMotor;
	public Animator animatorController;

    protected BaseEnemyAI baseEnemyAI;

    protected BoxCollider boxCollider;
    protected AudioPointer audioPointer;
    protected MeleeWeaponControl meleeWeaponControl;    

	// метод утсановки анимации
	private void CheckAnimatorController()
    {
		if (animatorController == null)
        {
			animatorController = GetComponentInChildren<Animator>();
		}
	}
		
	// метод установки мотора ...
	private void CheckMotor()
    {
		if ( baseEnemyMotor == null ) {
			
			baseEnemyMotor = GetComponent< BaseEnemyMotor > ();
		}
	}

	// метод затычка ... :(
	// определяет прошлые два
	protected void CheckAnimatorAndMotor()
    {
		CheckAnimatorController();
		CheckMotor();
	}

    private Transform mobTransform;

    protected virtual void Start()
    {
		CheckAnimatorAndMotor();

        audioPointer = GetComponent<AudioPointer>();

        baseEnemyAI = GetComponent<BaseEnemyAI>();

        meleeWeaponControl = GetComponent<MeleeWeaponControl>();
        // A child named "ColliderDamage" with a BoxCollider is required, or this throws.
        boxCollider = transform.Find("ColliderDamage").GetComponent<BoxCollider>();

        // обнуляем отображение жизни в анимации-у
        // это нужно для точного аппаратного контроля за состоянием монстра ...
        animatorController.SetInteger("Life", 100);
	}

    protected virtual void Update()
    {
        // "State" must stay within 0..14, or ActionAnimations is indexed out of range.
        int action = animatorController.GetInteger("State");

        // Nothing is done until the animator has actually entered the state that matches the
        // requested action.
        if (isPlayingAnimation(ActionAnimations[action]) == false)
        {
            return;
        }

        switch (action)
        {
            // Once a one-shot action such as an attack, jump or roll is playing, the request goes
            // back to Run, so it plays only once.
            case 1:
            case 2:
            case 4:
            case 5:
                Run();
                break;
            // Strafes, counterattacks and the down attack fall back to Idle instead of Run.
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 14:
                Idle();
                break;
        }

        // воспроизведение звуков
        if (animatorController.GetFloat("PlayStep") > 0)
        {   // патететические звуки ходьбы
            audioPointer.Play("Step");
        }

        if (meleeWeaponControl != null)
        {   // отображение (убирание) оружие в анимации
            if (animatorController.GetFloat("AttackEnabled") > 0)
            {
                meleeWeaponControl.ShowWeapon();
            } else
            {
                meleeWeaponControl.HideWeapon();
            }
        }
    }
	
	// проверка играется ли определенная анимация
	public bool isPlayingAnimation(string name)
    {
        if (animatorController.GetCurrentAnimatorStateInfo(0).IsName(name))
        {
            return true;
        }

		return false;
	}


	public virtual void SlowStrafe(float iStrafe)
    {   // медленное бежание вбок
		// можно вбок в медленном темпе бежать
		
		// установить мотор и аниматор ...
		CheckAnimatorAndMotor();
	}
	
	public virtual void RunStrafe(float iStrafe)
    {   // установить мотор и аниматор ...
		CheckAnimatorAndMotor();
	}

	public virtual void Jump()
    {   // установить мотор и аниматор ...
		CheckAnimatorAndMotor();
	}

    public virtual void SubRoll()
    {   // установить мотор и аниматор ...
        CheckAnimatorAndMotor();
    }

    public virtual void Run()
    {   // установить мотор и аниматор ...
        CheckAnimatorAndMotor();
    }

    public virtual void AttackFake()
    {   // установить мотор и аниматор ...
        CheckAnimatorAndMotor();
    }

    public virtual void AttackDown()
    {   // установить мотор и аниматор ...
        CheckAnimatorAndMotor();
    }

    public virtual void AttackNear()
    {   // установить мотор и аниматор ...
        CheckAnimatorAndMotor();
    }

    public virtual void AttackWide()
    {   // установить мотор и аниматор ...
        CheckAnimatorAndMotor();
    }

    public virtual void AttackContrLeft()
    {   // установить мотор и аниматор ...
        CheckAnimatorAndMotor();
    }

    public virtual void AttackContrLRight()
    {   // установить мотор и аниматор ...
        CheckAnimatorAndMotor();
    }

    public virtual void AttackMoveContrLeft()
    {   // установить мотор и аниматор ...
        CheckAnimatorAndMotor();
    }

    public virtual void AttackMoveContrLRight()
    {   // установить мотор и аниматор ...
        CheckAnimatorAndMotor();
    }

    public virtual void AttackTop()
    {   // установить мотор и аниматор ...
        CheckAnimatorAndMotor();
    }

    public virtual void Dead()
    {   // установить мотор и аниматор ...
        CheckAnimatorAndMotor();
    }

    public virtual void Idle()
    {
        // Idle can be called before Start, for example from OnPoolActivate, so the animator is
        // looked up here.
        if (animatorController == null)
        {   
            animatorController = GetComponentInChildren<Animator>();
        }

        animatorController.SetInteger("State", 3);
    }

    
    void OnPoolActivate()
    {
        // On reuse from the pool, old coroutines are stopped so that no stale damage-type fade
        // carries over.
        StopAllCoroutines();

        StartCoroutine(GetDamageType());

        // восстановить состояние анимации монстра
        BaseEnemyAnimation.Action actionState = BaseEnemyAnimation.Action.Idle;
        Idle();
        // The animator is forced straight into the Idle state so that a reused enemy does not
        // resume its last clip.
        animatorController.Play(BaseEnemyAnimation.ActionAnimations[(int)actionState]);
        // сила монстра ...
        animatorController.SetInteger("Life", 100);

        // восстановить видимость для всех мешей ...
        Renderer[] r = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < r.Length; ++i)
        {
            r[i].enabled = true;
        }

        // восстановить локальные координаты смещения !!
        if (mobTransform == null)
        {
            // The MOB child's offset is reset because animation may leave it displaced before the
            // enemy returns to the pool.
            mobTransform = transform.FindChild("MOB");
        }
        if (mobTransform != null)
        {
            mobTransform.localPosition = Vector3.zero;
        }
    }

    private IEnumerator GetDamageType()
    {
        // This waits three frames, presumably so that the enemy data has been assigned after
        // activation.
        yield return null;
        yield return null;
        yield return null;

        var enemyAI = gameObject.GetComponent<BaseEnemyAI>();
        if (enemyAI != null)
        {
            var damageTypeId = enemyAI.GetEnemyData().DamageTypeId;
            if (damageTypeId != 0)
            {
                var damageType = DamageTypeStorage.Get.GetByDamageTypeId(damageTypeId);
                var effectId = damageType.EffectId;
                if (effectId != 0)
                {
                    int count = meleeWeaponControl.weaponStruct.Length;
                    for(int i = 0; i < count; ++i)
                    {
                        BaseMeleeWeapon weapon = meleeWeaponControl.weaponStruct[i].baseWeapon as BaseMeleeWeapon;
                        if (weapon != null)
                        {
                            // Effect ids are 1-based, and 0 means there is no effect, so the index
                            // passed to the weapon is one less.
                            weapon.ShowAbilityFx((int)effectId - 1);
                        }
                    }
                }
            }
        }
    }

}
