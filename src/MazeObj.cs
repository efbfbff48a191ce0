/*
 * Turns one placed object from level data into a live scene object and back. InitObj takes an
 * instance from LevelResourcePool by PrefabId, or builds one from MazeGenerator.MazeDectElements,
 * links it to this data through MazeObjTracker, pushes settings into its components and places it
 * from the parent element's position, direction and lane. The go field holds the live instance:
 * InitObj or InitCinematicItemObj set it, and DeInitObj returns it to the pool and clears it.
 * isReInitOnThisLevel and Probability decide whether spawning happens at all. Clone makes an
 * unspawned copy of the settings.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using System.Globalization;

/// <summary>
/// One weighted trick choice. InitObj picks an entry when a random integer falls in its
/// [ProbabilityMin, ProbabilityMax) range, so entries need ascending ranges without gaps, and the
/// last entry needs the largest ProbabilityMax.
/// </summary>
[System.Serializable]
public class TrickHolder
{
    public string TrickName;
    public string TrickFailCaption;
    public ActivatorZone[] activatorZones;
    public int Probability = 0;
    public int ProbabilityMin = 0;
    public int ProbabilityMax = 0;
    public int Score = 0;
    public float TrickDistance = 0;
    public bool[] ActiveLines = new bool[3];
}

public class MazeObj
{
    /// <summary>
    /// When false, DeInitObj returns at once and leaves the object in place.
    /// </summary>
    public bool isNeedInitAndDeinit = true;
    public MazeElement ParentMazeElement = null;
    public bool Enabled = false;
    /// <summary>
    /// The constructor sets this true. InitObj does nothing while it is false. A failed Probability
    /// roll sets it false, so the object stays unspawned for the rest of the level.
    /// </summary>
    public bool isReInitOnThisLevel = false;
    /// <summary>
    /// Null until InitObj or InitCinematicItemObj creates an instance. DeInitObj sets it back to
    /// null after handing the instance to the pool.
    /// </summary>
    public GameObject go = null;
    public string prefabName = "";
    public Vector3 Position = new Vector3();
    public int Line = 0;
    /// <summary>
    /// Set from prefabName in the constructor. Together with isCheckPoint, it keeps start, finish
    /// and checkpoint objects alive through a DeInitObj call that is not forced.
    /// </summary>
    bool isStartFinishPoint = false;
    bool isCheckPoint = false;
    public float SideScale;
    /// <summary>
    /// Added to the lane height in InitObj. When it is zero, Height is used instead.
    /// </summary>
    public float VOffset = 0;
    /// <summary>
    /// Shifts the object along the negative local x axis of the parent element.
    /// </summary>
    public float HOffset = 0;
    /// <summary>
    /// Read differently per prefab: key id, crossbar direction, bullet-time SpeedFactor and the
    /// freeze flag. It also selects moon materials when (int)Value is 1, and any value above 0
    /// removes a HallFinalGateOpen child.
    /// </summary>
    public float Value = 0;
    public float Cooldown = 0;
    /// <summary>
    /// With DamageMax, bounds the random trap damage set in ComputeDamageFromTraps.
    /// </summary>
    public float Damage = 0;
    public float DamageMax = 0;
    public float Speed = 0;
    public float Height = 0;
    public bool RunAfterCrossBar = false;
    public int Unique = 0;
    public bool Hint = false;
    public bool Open_once = false;
    public int State = 0;
    public bool GateEnabled = true;
    public float Radius = 0;
    public int Life = -1;
    public int MaxLife;
    public EnemyKillType EKillType = EnemyKillType.Unknown;
    public bool CollectItem = false;
    public bool isCanPersecute;

    public int MissionID = 0;

    public bool CheckPoint = false;
    public string nextLevel;
    public int characterID = 0;

    public bool CanStrafe = false;

    /// <summary>
    /// Spawn chance from 0 to 1. Any value below 1 is rolled once in InitObj. The default 0 makes
    /// the roll always fail.
    /// </summary>
    public float Probability = 0;
    public bool CanAttackNear = false;

    public string MeleeRight;
    public string MeleeLeft;

    //для Конструктора 2.0
    public string ObjectType;
    public int PrefabId;
    public int ObjectId; //используется как id квеста
    public List<int> AbilityIds;
    public int enemyType;
    public List<RunnerLevelBlockElementBehaviorData> Behaviors;
    public int CountElements;
    public float ObjectLenght;
    /// <summary>
    /// Indexed by Mathf.Abs(Line) in InitObj. It must be assigned, and long enough for every line
    /// used, before any object spawns.
    /// </summary>
    public static float[] LineHeightOffset;
    //для Конструктора 2.0 новая механика траекторий
    public TrickHolder[] trickHolders;

    //для Конструктора 2.0 - механики смерти
    public bool IsHideAbility = false;
    public bool IsForcedAbility = false;
    public bool isUserAbility = false;
    public string AbilityName;
    public int TrickId;

    public bool isBoss;

    public bool isEnemy;

    public float EnemyScale;

    /// <summary>
    /// Settings value, parsed once and shared by all objects. Zero means "not loaded yet", so a
    /// configured zero is parsed again on each spawn.
    /// </summary>
    private static int _bonusScore;

    /// <summary>
    /// Only records placement data and spawns nothing. The object starts disabled but eligible for
    /// InitObj.
    /// </summary>
    public MazeObj(
        MazeElement iParentMazeElement,
        string iPrefabName,
        Vector3 iPosition,
        int iLine)
    {
        ParentMazeElement = iParentMazeElement;
        prefabName = iPrefabName;
        if (prefabName == "StartPoint" || prefabName == "FinishPoint") isStartFinishPoint = true; else isStartFinishPoint = false;
        if (prefabName == "CheckPoint") isCheckPoint = true; else isCheckPoint = false;
        Position = iPosition;
        Line = iLine;
        Enabled = false;
        GateEnabled = true;
        isReInitOnThisLevel = true;
    }

    /// <summary>
    /// Casts downward from 8 units above the object over 16 units, so hits from 8 above to 8 below
    /// count. It moves the object to the closest hit on a collider named ColliderFloor and keeps y
    /// when there is none.
    /// </summary>
    private void FloorPositionForObj()
    {
        if (go == null) return;
        Ray ray = new Ray(go.transform.position + new Vector3(0, 8, 0), Vector3.down);
        RaycastHit[] rch = Physics.RaycastAll(ray, 16.0f);
        if (rch.Length == 0) return;
        // RaycastAll does not sort hits by distance. Starting one unit past the first returned hit
        // means floor hits farther than that are ignored.
        float lowestDist = rch[0].distance + 1.0f;
        float posY = go.transform.position.y;
        for (int i = 0; i < rch.Length; i++)
        {
            if (rch[i].collider != null && rch[i].collider.name == "ColliderFloor")
            {
                if (rch[i].distance < lowestDist)
                {
                    lowestDist = rch[i].distance;
                    posY = rch[i].point.y;
                }
            }
        }
        go.transform.position = new Vector3(go.transform.position.x, posY, go.transform.position.z);
    }

    /// <summary>
    /// Replaces the material on every skinned and plain mesh with the generator's MoonFXMaterial
    /// but keeps each original main texture. It then adds and initialises MoonShaderControl.
    /// </summary>
    private void CheckForMoonMaterial()
    {
        MoonShaderControl msc = go.GetComponent<MoonShaderControl>();
        if (msc != null) return; // уже был применен материал, значит были деактивированы
        SkinnedMeshRenderer[] smr = go.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (smr == null || smr.Length == 0) return;
        for (int i = 0; i < smr.Length; i++)
        {
            Texture tmp = smr[i].renderer.material.mainTexture;
            smr[i].renderer.material = ParentMazeElement.GenMaze.MoonFXMaterial;
            smr[i].renderer.material.mainTexture = tmp;
        }

        MeshFilter[] mf = go.GetComponentsInChildren<MeshFilter>();
        for (int i = 0; i < mf.Length; i++)
        {
            // Trail meshes, and meshes whose name contains "shadow" in any case, keep their own
            // materials.
            if (mf[i].GetComponent<Trail>() != null) continue;
            if (mf[i].name.ToLower().Contains("shadow")) continue;
            Texture tmp = mf[i].renderer.material.mainTexture;
            mf[i].renderer.material = ParentMazeElement.GenMaze.MoonFXMaterial;
            mf[i].renderer.material.mainTexture = tmp;
        }

        msc = go.AddComponent<MoonShaderControl>();
        msc.PrefabFX = ParentMazeElement.GenMaze.MoonShowFXObject;
        msc.MaterialForWeapon = ParentMazeElement.GenMaze.MoonFXMaterial;
        msc.Init();
    }

    /// <summary>
    /// Sets every animation state on the object and its children to the player's current speed
    /// percentage increment, so animations follow the run speed. GetComponentsInChildren also
    /// returns the root's own Animation, so the root gets the same value twice.
    /// </summary>
    private void CheckAnimationsForPlayerSpeed()
    {
        if (go == null) return;
        float sp = ParentMazeElement.GenMaze.player.GetComponent<PlayerMotor>().getCurrentSpeedPercentageIncrement();
        Animation[] a = go.GetComponents<Animation>();
        if (a.Length > 0)
        {
            for (int i = 0; i < a.Length; i++)
            {
                Animation an = a[i];
                foreach (AnimationState state in an) state.speed = sp;
            }
        }
        a = go.GetComponentsInChildren<Animation>();
        if (a.Length > 0)
        {
            for (int i = 0; i < a.Length; i++)
            {
                Animation an = a[i];
                foreach (AnimationState state in an) state.speed = sp;
            }
        }
    }

    /// <summary>
    /// Instantiates a fresh copy from Resources/Locations/Items/Active/{name}/Prefabs/{name}
    /// instead of using the pool. If that resource is missing it returns and leaves go and Enabled
    /// unchanged. Unlike InitObj, it does not position the object.
    /// </summary>
    public void InitCinematicItemObj(string name)
    {
        var res = Resources.Load("Locations/Items/Active/" + name + "/Prefabs/" + name) as GameObject;
        if (res == null) return;
        go = UnityEngine.Object.Instantiate(res) as GameObject;
        LevelResourcePool.ActivateMessage(go);
        LevelResourcePool.CheckRigidbody(go);
        CheckAnimationsForPlayerSpeed();
        go.transform.parent = ParentMazeElement.go.transform.parent;
        go.name = prefabName;
        MazeObjTracker mot;
        mot = go.GetComponent<MazeObjTracker>();
        // Reuses an existing tracker, so one MazeObjTracker per instance points back to its
        // current data object.
        if (mot == null) go.AddComponent<MazeObjTracker>().MObj = this; else mot.MObj = this;
        go.BroadcastMessage("OnObjectActivate", SendMessageOptions.DontRequireReceiver);
        Enabled = true;
    }

    /// <summary>
    /// Spawning order: level and probability gates, StartPoint reuse and gold check, then getting
    /// the instance and the quest skip check. Only after that come component setup and placement.
    /// Enabled becomes true only when every step succeeds.
    /// </summary>
    public void InitObj()
    {
        if (!isReInitOnThisLevel || ParentMazeElement.go == null) return;

        if (Probability < 1f)
        {
            // For example, with Probability 0.3, a roll of 0.3 or more disables the object for the
            // level. A lower roll sets Probability to 1, so later calls skip the roll.
            if (UnityEngine.Random.value >= Probability)
            {
                isReInitOnThisLevel = false;
                return;
            }

            Probability = 1f; // чтобы повторный вызов InitObj не делал рандом
        }

        if (prefabName == "StartPoint")
        {
            // If a StartPoint already exists, it is only rebound to this element and nothing new
            // is spawned.
            StartPoint ps = StartPoint.Get;
            if (ps != null)
            {
                ps.ParentMazeElement = ParentMazeElement;
                return;
            }
        }
        // if is TheEnd Gold Key
        if (PrefabId == 538 || PrefabId == 1644)
        {
            if (GoldDropManager.Get.GetGold(1) == 0)
                return;
        }

        // Pool lookups are keyed by PrefabId written as an invariant-culture string.
        var res_name = PrefabId.ToString(CultureInfo.InvariantCulture);
        go = null;
        go = LevelResourcePool.GetItemPrefabByType(res_name, null);
        if (go == null)
        {
            UnityEngine.Debug.Log("Not found " + prefabName);
            // Fallback lookup key: "Prefab" followed by the prefab name.
            string newPrefabName = "Prefab" + prefabName;
            if (!MazeGenerator.MazeDectElements.ContainsKey(newPrefabName)) return;
            go = UnityEngine.Object.Instantiate(MazeGenerator.MazeDectElements[newPrefabName]) as GameObject;
            if (go == null) return;
            // Kept inactive while the quest check runs. On a skip, go still points at this
            // inactive copy and Enabled stays false.
            go.SetActive(false);
            if (MissionsManager.instance.CheckSkipInitQuestObject(this))
            {
                return;
            }
            go.SetActive(true);
        }
        else
        {
            if (MissionsManager.instance.CheckSkipInitQuestObject(this))
            {
                // A pooled instance that the quest check rejects goes straight back to the pool.
                LevelResourcePool.HideItemPrefab(go);
                return;
            }
            go.SetActive(true);
        }
        LevelResourcePool.CheckRigidbody(go);
        CheckAnimationsForPlayerSpeed();
        go.transform.parent = ParentMazeElement.go.transform.parent;
        go.name = prefabName;
        MazeObjTracker mot;
        mot = go.GetComponent<MazeObjTracker>();
        if (mot == null) go.AddComponent<MazeObjTracker>().MObj = this; else mot.MObj = this;
        go.BroadcastMessage("OnObjectActivate", SendMessageOptions.DontRequireReceiver);
        LevelResourcePool.ActivateMessage(go);
        // Only objects with BaseEnemyAI receive the enemy settings copied from this data.
        BaseEnemyAI bea = go.GetComponent<BaseEnemyAI>();
        if (bea != null)
        {
            LevelResourceUnit ru = go.GetComponent<LevelResourceUnit>();
            if (ru != null) ru.ReturnType = 0;
            bea.EKillType = EKillType;
            bea.isCanPersecute = isCanPersecute;
            bea.isCheckPlayerStrafePosition = CanStrafe;
            bea.isCanNearAttack = CanAttackNear;
            bea.CollectItem = CollectItem;
            bea.Life = Life;
            bea.MaxLife = MaxLife;
            bea.enemyType = enemyType;

            bea.LifeTime = 8f;

            // мун - если режим "лунный страх", то ставим лунную систему кадров и лунные шейдеры
            // (ParentMazeElement.SettingId == 7 - Moon) || (Value == 1 - специальный сегмент)
            if (ParentMazeElement.SettingId == 7 || (int)Value == 1) CheckForMoonMaterial();
        }

        ChangeMovingType cmt = go.GetComponent<ChangeMovingType>();
        if (cmt != null) cmt.Speed = Speed;

        CinematicOnTrap cot = go.GetComponentInChildren<CinematicOnTrap>();
        if (cot != null)
        {
            if (trickHolders != null && trickHolders.Length > 0)
            {
                int index = 0;
                // Weighted pick from trickHolders. For example, ranges [0,30) and [30,100) draw
                // rand from 0 to 99, and 45 selects index 1. If no range matches, index stays 0.
                int rand = UnityEngine.Random.Range(0, trickHolders[trickHolders.Length - 1].ProbabilityMax);
                for (int i = 0; i < trickHolders.Length; i++)
                {
                    if (rand >= trickHolders[i].ProbabilityMin && rand < trickHolders[i].ProbabilityMax)
                    {
                        index = i;
                        break;
                    }
                }
                cot.trickHolder = trickHolders[index];
            }
            else
            {
                cot.trickHolder = null;
            }
        }

        // Melee overrides: slot 0 takes MeleeRight and slot 1 MeleeLeft, each only if that slot
        // exists. Names must be set before LoadWeapon is called.
        if (MeleeRight != null || MeleeLeft != null)
        {
            MeleeWeaponControl mwc = go.GetComponent<MeleeWeaponControl>();
            if (mwc != null && mwc.weaponStruct != null)
            {
                mwc.DontHideWeapon = true;
                mwc.ZeroWeaponDamage = true;
                if (MeleeRight != null && mwc.weaponStruct.Length > 0 && mwc.weaponStruct[0] != null) mwc.weaponStruct[0].WeaponName = MeleeRight;
                if (MeleeLeft != null && mwc.weaponStruct.Length > 1 && mwc.weaponStruct[1] != null) mwc.weaponStruct[1].WeaponName = MeleeLeft;
                mwc.LoadWeapon();
            }
        }

        HallFinalGateOpen hfgo = go.GetComponentInChildren<HallFinalGateOpen>();
        if (hfgo != null && Value > 0)
        {
            GameObject.Destroy(hfgo.gameObject);
        }

        ComputeDamageFromTraps();

        if (prefabName == "StartPoint")
        {
            go.GetComponentInChildren<StartPoint>().ParentMazeElement = ParentMazeElement;
        }

        if (prefabName == "FreezeStrafe")
        {
            if (Value == 1)
            {
                go.GetComponent<FreezeStrafe>().isFreeze = true;
            }
            else
            {
                go.GetComponent<FreezeStrafe>().isFreeze = false;
            }
        }

        if (prefabName == "CollectItem" || prefabName == "BarrelCollectItem")
        {
            go.GetComponentInChildren<Item>().isCheckPoint = this.CheckPoint;
        }

        Bonus bonus = go.GetComponentInChildren<Bonus>();
        if (bonus != null)
        {
            // int.Parse throws if the stored setting is not an integer. The same applies to
            // SHIELD_PERCENT below.
            if(_bonusScore == 0) _bonusScore = int.Parse(SettingsStorage.Get.getString(SETTING.BONUS_SCORE));
            bonus.ScoreCost = _bonusScore;
        }

        if (prefabName == "Shield")
        {
            go.GetComponentInChildren<ShieldBonus>().Cooldown = (int)Cooldown;
            go.GetComponentInChildren<ShieldBonus>().Armor = int.Parse(SettingsStorage.Get.getString(SETTING.SHIELD_PERCENT));
        }

        if (prefabName == "Magnet")
        {
            go.GetComponentInChildren<MagnetBonus>().Cooldown = (int)Cooldown;
            go.GetComponentInChildren<MagnetBonus>().Radius = (int)Radius;
        }

        if (prefabName == "Invulnerability")
        {
            go.GetComponentInChildren<InvulnerabilityBonus>().Cooldown = (int)Cooldown;
        }

        if (prefabName == "BulletTime")
        {
            go.GetComponentInChildren<BulletTimeBonus>().Cooldown = (int)Cooldown;
            go.GetComponentInChildren<BulletTimeBonus>().SpeedFactor = Value;
        }

        if (prefabName == "Key")
        {
            // The float Value is cast to an int key id, so any fraction is dropped.
            go.GetComponentInChildren<KeyBonus>().keyID = (int)Value;
            go.GetComponentInChildren<KeyBonus>().hint = Hint;
        }

        if (prefabName == "CrossBarSimple")
        {
            go.GetComponentInChildren<CrossBar>().direction = (int)Value;
            go.GetComponentInChildren<CrossBar>().RunAfterCrossBar = RunAfterCrossBar;
        }

        if (prefabName == "CrossBarFire")
        {
            go.GetComponentInChildren<CrossBarFire>().direction = (int)Value;
            go.GetComponentInChildren<CrossBarFire>().damage = (int)Damage;
            go.GetComponentInChildren<CrossBarFire>().cooldown = Cooldown;
            go.GetComponentInChildren<CrossBar>().RunAfterCrossBar = RunAfterCrossBar;
        }

        if (prefabName == "CrossBarMove")
        {
            go.GetComponentInChildren<CrossBarMove>().direction = (int)Value;
            go.GetComponentInChildren<CrossBarMove>().speed = Speed;
            go.GetComponentInChildren<CrossBarMove>().height = Height;
            go.GetComponentInChildren<CrossBar>().RunAfterCrossBar = RunAfterCrossBar;
        }

        // Placement starts at the parent's position, shifted by -HOffset along the parent's local
        // x axis.
        go.transform.position = ParentMazeElement.go.transform.position + ParentMazeElement.go.transform.TransformDirection(new Vector3(-HOffset, 0f, 0f));
        // Raises the object by the lane height plus VOffset, or plus Height when VOffset is zero.
        // A Line of -1 uses LineHeightOffset[1].
        go.transform.position += new Vector3(0, LineHeightOffset[Mathf.Abs(Line)] + (VOffset != 0 ? VOffset : Height), 0);
        if (Line >= 0)
        {
            switch (ParentMazeElement.Direction)
            {
                case 0: go.transform.position -= new Vector3(((float)(Line) - 1), 0f, 0f) * LevelResourceManager.PlayerParams.StrafeDelta; break;
                case 3: go.transform.position += new Vector3(0f, 0f, ((float)(Line) - 1)) * LevelResourceManager.PlayerParams.StrafeDelta; break;
                case 1: go.transform.position += new Vector3(((float)(Line) - 1), 0f, 0f) * LevelResourceManager.PlayerParams.StrafeDelta; break;
                case 2: go.transform.position -= new Vector3(0f, 0f, ((float)(Line) - 1)) * LevelResourceManager.PlayerParams.StrafeDelta; break;
            }
        }
        Vector3 dir = MazeElement.GetVectorDirection(ParentMazeElement.Direction);
        go.transform.eulerAngles = dir;
        Enabled = true;
        // Quest marking runs only after the object is enabled and placed.
        MissionsManager.instance.CheckMarkedQuestObject(this);
    }

    /// <summary>
    /// Sets one random damage value on every Damage component, inactive ones included. Random.Range
    /// on ints excludes the upper bound, so Damage 10 and DamageMax 20 give 10 to 19, and equal
    /// bounds give Damage. A result of 0 or less leaves the prefab defaults.
    /// </summary>
    private void ComputeDamageFromTraps()
    {
        Damage[] d = go.GetComponentsInChildren<Damage>(true);
        if (d == null || d.Length == 0) return;
        int dmg = UnityEngine.Random.Range((int)Damage, (int)DamageMax);
        if (dmg > 0)
        {
            for (int i = 0; i < d.Length; i++)
            {
                Damage dd = d[i];
                dd.DamageValue = dmg;
            }
        }
    }

    /// <summary>
    /// A call that is not forced leaves start, finish and checkpoint objects alive. Otherwise the
    /// quest unmark runs before the instance returns to the pool, and go is cleared last.
    /// </summary>
    public void DeInitObj(bool isForce = false)
    {
        if (!isNeedInitAndDeinit) return;
        if (!isForce)
        {
            if (isStartFinishPoint || isCheckPoint) return;
        }
        Enabled = false;
        MissionsManager.instance.CheckUnmarkedQuestObject(this);
        LevelResourcePool.HideItemPrefab(go);
        go = null;
    }

    /// <summary>
    /// Builds an unspawned copy through the constructor, so go is null, Enabled is false and
    /// re-init is allowed. trickHolders, AbilityIds and Behaviors are shared by reference. Fields
    /// not listed, such as IsHideAbility, GateEnabled and isNeedInitAndDeinit, take their defaults.
    /// </summary>
    public MazeObj Clone()
    {
        MazeObj newClone = new MazeObj(ParentMazeElement, prefabName, Position, Line)
        {
            SideScale = this.SideScale,
            State = this.State,
            Value = this.Value,
            VOffset = this.VOffset,
            HOffset = this.HOffset,
            Cooldown = this.Cooldown,
            Damage = this.Damage,
            DamageMax = this.DamageMax,
            Height = this.Height,
            Speed = this.Speed,
            Unique = this.Unique,
            Hint = this.Hint,
            Open_once = this.Open_once,
            EKillType = this.EKillType,
            isCanPersecute = this.isCanPersecute,
            MissionID = this.MissionID,
            CanStrafe = this.CanStrafe,
            Probability = this.Probability,
            characterID = this.characterID,
            nextLevel = this.nextLevel,
            CanAttackNear = this.CanAttackNear,
            MeleeRight = this.MeleeRight,
            MeleeLeft = this.MeleeLeft,
            CollectItem = this.CollectItem,
            RunAfterCrossBar = this.RunAfterCrossBar,
            CheckPoint = this.CheckPoint,
            trickHolders = this.trickHolders,

            ObjectType = this.ObjectType,
            PrefabId = this.PrefabId,
            Life = this.Life,
            MaxLife = this.MaxLife,
            ObjectId = this.ObjectId,
            AbilityIds = this.AbilityIds,
            enemyType = this.enemyType,
            Behaviors = this.Behaviors,
            ObjectLenght = this.ObjectLenght,
            CountElements = this.CountElements,
            Radius = this.Radius,

            IsForcedAbility = this.IsForcedAbility,
            isUserAbility = this.isUserAbility,
            AbilityName = this.AbilityName,
            TrickId = this.TrickId,
            isBoss = isBoss,
            isEnemy = isEnemy,
            EnemyScale = EnemyScale,
        };

        return newClone;
    }
}

/// <summary>
/// Placed on each spawned instance so scene code can reach the MazeObj that created it.
/// </summary>
public class MazeObjTracker : MonoBehaviour
{
    public MazeObj MObj;
}
