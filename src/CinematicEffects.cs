using UnityEngine;

/// <summary>
/// Эффекты, используемые в катсцене
/// </summary>
public struct CinematicAnimateObj
{
	/// <summary>
	/// ObjIndex points into the cutscene object list; TimeOffset is the time at which the step
	/// takes effect.
	/// </summary>
	public int ObjIndex;
	public float TimeOffset;
	public bool Enabled;
	public string Name;
}

/// <summary>
/// Эффекты, используемые в катсцене
/// </summary>
public struct CinematicBlackScreen
{
	/// <summary>
	/// Both fields are in time units of the cutscene; a default instance has zero length.
	/// </summary>
	public float TimeOffset;
	public float Duration;
};

/// <summary>
/// Callback параметры, используемые в катсцене
/// </summary>
public struct CinematicCallbackParams
{
	/// <summary>
	/// May be null in a default instance; check it before reading.
	/// </summary>
	public string[] Params;
}

/// <summary>
/// Урон, наносимый в катсцене
/// </summary>
public struct CinematicDamage
{
	public string Target;
	public float Value;
	public string OnDeathAnimationName;
	/// <summary>
	/// When true, the damage is dealt by an animation instead of being applied directly.
	/// </summary>
	public bool isAnimateDamage; // наносится ли урон анимацией
	public float Offset;
};

/// <summary>
/// Эффекты, используемые в катсцене
/// </summary>
public struct CinematicEffect
{
	public string Name;
	public float TimeOffset;
	public float Duration;
	public string Path; // путь до ресурса
};

/// <summary>
/// Эффекты, используемые в катсцене
/// </summary>
public struct CinematicEffects
{
	public string Name;
	public string SceneObj;
	public string Type;
	public string Prefab;
	public string Path; // путь до ресурса1
	public string AudioPath;
	/// <summary>
	/// go and goFX hold scene objects made at runtime, not data loaded from file.
	/// </summary>
	public GameObject go;
	public GameObject goFX;
};

/// <summary>
/// Эффекты, используемые в катсцене
/// </summary>
public struct CinematicEvent
{
	public string Name;
	public float TimeOffset;
	public string Target;
	/// <summary>
	/// Struct field, so copying a CinematicEvent copies the Params array reference, not its
	/// contents.
	/// </summary>
	public CinematicCallbackParams Param;
	public string DialogId;
};

/// <summary>
/// Пряятанье объекта в катсцене
/// </summary>
public struct CinematicHideObj
{
	public int ObjIndex;
	public float TimeOffset;
}

/// <summary>
/// Линковка объекта к трансформу
/// </summary>
public struct CinematicLinkObj
{
	public int ObjIndex;
	public float TimeOffset;
	public string Parent;
	public string Path;
	public bool isNeedPosition;
	/// <summary>
	/// Read only when isNeedPosition is true; otherwise the object keeps its own position.
	/// </summary>
	public Vector3 Position; // должен задаваться, если чузим позицию объекта в точки указанной в скрипте, а не центра координатных осей
	public bool isNeedRotation;
	/// <summary>
	/// Read only when isNeedRotation is true; the value is a rotation, not a position.
	/// </summary>
	public Vector3 Rotation; // должен задаваться, если чузим позицию объекта в точки указанной в скрипте, а не центра координатных осей
}

/// <summary>
/// Установка объекта в катсцене
/// </summary>
public struct CinematicPlaceObj
{
	public int ObjIndex;
	public float TimeOffset;
	public Vector3 Position;
	public Vector3 Rotation;
}

/// <summary>
/// Эффекты, используемые в катсцене
/// </summary>
public struct CinematicQTE
{
	public string Name;
	/// <summary>
	/// TimeOffsetStart and TimeOffset are two separate times; TimeScale changes playback speed
	/// while the QTE is active.
	/// </summary>
	public float TimeOffsetStart;
	public float TimeOffset;
	public float TimeScale;
	public float Duration;
	public string[] SuccessAnimationName;
	public string[] FailAnimationName;

	/// <summary>
	/// When true, only a slide is accepted, so taps do not count.
	/// </summary>
	public bool isSlide; // чтоб не было кликов, обязательно слайд
	public string[] Targets;
	/// <summary>
	/// inProcess, isDone and the force flags are runtime state, not data loaded from file.
	/// </summary>
	public bool inProcess;
	public bool isDone;
	public bool isSuccessForce;
	public bool isFailForce;
	public float Direction;
};

/// <summary>
/// Эффекты, используемые в катсцене
/// </summary>
public struct CinematicQTETarget
{
	public string Name;
	/// <summary>
	/// The scene object found for Name.
	/// </summary>
	public GameObject go;
};

/// <summary>
/// Spawn объекта в сцену в катсцене
/// </summary>
public struct CinematicReplaceForCollectObject
{
	public string Target;
	public float TimeOffset;
	/// <summary>
	/// PrefabName is the prefab that takes the place of Target.
	/// </summary>
	public string PrefabName;
}

/// <summary>
/// Установка объекта в катсцене
/// </summary>
public struct CinematicSetPosition
{
	public string Target;
	/// <summary>
	/// LocalFor names the object whose space Position is measured in.
	/// </summary>
	public string LocalFor;
	public float TimeOffset;
	public Vector3 Position;
}
