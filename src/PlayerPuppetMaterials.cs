/*
 * Swaps the materials on the hero's body parts and weapons according to a list of shown material
 * sets, and can hide or show the hero's renderers. The first call to any public method captures
 * the original renderers and materials into parallel lists, which later updates restore from.
 * ShowMaterialFromSet records a set and runs the updater for its type. HideMaterialFromSet removes
 * a set and reruns all three updaters. A Cinematic set blocks Exclusive and Normal sets, and an
 * Exclusive set blocks Normal ones. Within Cinematic or Exclusive the most recently added set is
 * used, while Normal sets are all applied in list order.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;

[System.Serializable]
public class  PlayerMatSet 
{
	/// <summary>
	/// Priority of a set: Cinematic over Exclusive over Normal.
	/// </summary>
	public enum ModifyType
	{
		Normal, Exclusive, Cinematic
	}

	public PlayerMatSetType Name;
	public Material TargetMaterial;
	/// <summary>
	/// When true, each affected part gets a copy of TargetMaterial that keeps that part's main
	/// texture.
	/// </summary>
	public bool GetOldTexture;
	public ModifyType Type;
	public bool Weapon;
	/// <summary>
	/// Parts to change; an empty array means every saved hero part.
	/// </summary>
	public GameObject[] TargetParts;
}

public class PlayerPuppetMaterials : MonoBehaviour 
{
	#region public fields
	public List<GameObject> heroAllParts;
	public List<GameObject> HeroParts;
	/// <summary>
	/// Indexed by the integer value of PlayerMatSetType, so the entries must follow the enum's
	/// order.
	/// </summary>
	public PlayerMatSet[] MaterialSet;
	#endregion //public fields

	#region private members
	/// <summary>
	/// These renderer caches are built once, on first use, so parts added later through AddHeroPart
	/// do not reach them.
	/// </summary>
	List<Renderer> _heroAllPartsRenderers;
	List<Renderer> _heroPartsRenderers;
	List<Renderer> _weaponsRenderers;

	/// <summary>
	/// Index-paired with _heroPartsRenderers and _weaponsRenderers respectively; SetBaseMaterials
	/// relies on this pairing.
	/// </summary>
	List<Material> _baseHeroMaterials ;
	List<Material> _baseWeaponMaterials;

	/// <summary>
	/// Sets currently shown, in the order they were first shown; each set appears at most once.
	/// </summary>
	List<PlayerMatSet> _usedMaterials;

    /// <summary>
    /// Set by UpdateMaterial to the latest Cinematic or Exclusive set, or to null. UpdateExclusive
    /// and UpdateNormal read it to decide whether they are blocked.
    /// </summary>
    PlayerMatSet _activeMaterial;

	private MeleeWeaponControl _meleeWeaponControl;
	private DistanceWeaponControl _distanceWeaponControl;
	private int _cinematicLayer;
	#endregion //private members

	#region MonoBehaviour implementation
	/// <summary>
	/// Must run before any public method, since _usedMaterials and the weapon controls are set
	/// here.
	/// </summary>
	void Start()
	{
		_meleeWeaponControl = GetComponent<MeleeWeaponControl>();
		_distanceWeaponControl = GetComponent<DistanceWeaponControl>();

		_usedMaterials = new List<PlayerMatSet>();

		_cinematicLayer = LayerMask.NameToLayer("CinematicEffect");
	}
	#endregion //MonoBehaviour implementation

	#region public methods
	public void ShowMaterialFromSet(PlayerMatSetType matSetType)
	{
		if (_heroPartsRenderers == null)
			SaveBaseHeroMaterials();
		if (_weaponsRenderers == null)
			SaveBaseWeaponMaterials();

		PlayerMatSet playerMaterialSet = MaterialSet[(int)matSetType];
		// Showing a set that is already listed keeps its place in the list but still reapplies it.
		if (!_usedMaterials.Contains(playerMaterialSet))
			_usedMaterials.Add(playerMaterialSet);
		
		switch(playerMaterialSet.Type)
		{
			case PlayerMatSet.ModifyType.Cinematic:
				UpdateCinematic();
				break;
			case PlayerMatSet.ModifyType.Exclusive:
				UpdateExclusive();
				break;
			case PlayerMatSet.ModifyType.Normal:
				UpdateNormal();
				break;
			default:
				Debug.LogWarning(string.Format("Unknown type {0} of material set", matSetType));
				break;
		}
	}

	public void HideMaterialFromSet(PlayerMatSetType matSetType)
	{
		if (_heroPartsRenderers == null)
			SaveBaseHeroMaterials();
		if (_weaponsRenderers == null)
			SaveBaseWeaponMaterials();

		_usedMaterials.Remove(MaterialSet[(int)matSetType]);
					
		// Order matters, because each updater sets _activeMaterial and the next ones check it.
		// Example: with [Normal A, Exclusive B], hiding B leaves [A]. UpdateCinematic and
		// UpdateExclusive both find nothing and restore the base materials, then UpdateNormal
		// applies A.
		UpdateCinematic();
		UpdateExclusive();
		UpdateNormal();
	}

	public void AddHeroPart(GameObject heroPart)
	{
		heroAllParts.Add(heroPart);
		HeroParts.Add(heroPart);
	}

	public void RemoveHeroPart(GameObject heroPart)
	{
		heroAllParts.Remove(heroPart);
		HeroParts.Remove(heroPart);
	}

	public void SetHeroVisible(bool visible)
	{
		if (_heroPartsRenderers == null)
			SaveBaseHeroMaterials();
		if (_weaponsRenderers == null)
			SaveBaseWeaponMaterials();

		if (_heroAllPartsRenderers == null)
		{
			_heroAllPartsRenderers = new List<Renderer>();
			for (int i = 0; i < heroAllParts.Count; ++i)
			{
				_heroAllPartsRenderers.Add(heroAllParts[i].renderer);
			}
		}

		var particleSystems = GetComponentsInChildren<ParticleSystem>();
		foreach (var particleSystem in particleSystems)
		{
			// When hiding, particle systems on the CinematicEffect layer keep their current state;
			// when showing, all of them are enabled.
			if (!visible && particleSystem.gameObject.layer == _cinematicLayer)
			{
				continue;
			}
			particleSystem.renderer.enabled = visible;
		}
		
		for (int i = 0; i < _heroAllPartsRenderers.Count; ++i)
		{
			_heroAllPartsRenderers[i].enabled = visible;
		}

		for (int i = 0; i < _weaponsRenderers.Count; i++)
		{
			_weaponsRenderers[i].enabled = visible;
		}
	}
	#endregion //public methods
	
	#region private methods
	void UpdateCinematic()
	{
		UpdateMaterial(PlayerMatSet.ModifyType.Cinematic);
	}

	void UpdateExclusive()
	{
		// A shown Cinematic set holds back an Exclusive one, which takes effect once the Cinematic
		// set is hidden and HideMaterialFromSet reruns this updater.
		if ((_activeMaterial != null) && (_activeMaterial.Type == PlayerMatSet.ModifyType.Cinematic))
			return;
		
		UpdateMaterial(PlayerMatSet.ModifyType.Exclusive);
	}
	
	void UpdateMaterial(PlayerMatSet.ModifyType modifyType)
	{
		// Because base materials are restored first, a null result leaves the hero and weapons
		// with their original materials.
		_activeMaterial = GetLastPlayerMatSet(modifyType);

		SetBaseMaterials();

		if (_activeMaterial == null)
			return;
		
		SetMaterial(_activeMaterial);
	}

	void UpdateNormal()
	{
		// Nothing is reset to base here, so Normal sets are layered over whatever the parts
		// already use, and later sets overwrite parts they share with earlier ones.
		if (_activeMaterial != null)
		if ((_activeMaterial.Type == PlayerMatSet.ModifyType.Cinematic) || (_activeMaterial.Type == PlayerMatSet.ModifyType.Exclusive))
			return;

		for (int i = 0; i < _usedMaterials.Count; i++)
		{
			if (_usedMaterials[i].Type == PlayerMatSet.ModifyType.Normal)
			{
				SetMaterial(_usedMaterials[i]);
			}
		}
	}

	PlayerMatSet GetLastPlayerMatSet(PlayerMatSet.ModifyType modifyType)
	{
		// Searching from the end returns the most recently added set of the given type.
		for (int i = _usedMaterials.Count -1; i >= 0; i--)
		{
			if (_usedMaterials[i].Type == modifyType)
			return _usedMaterials[i];
		}
		return null;
	}

	void SetBaseMaterials()
	{
		for (int i = 0; i < _heroPartsRenderers.Count; i++)
		{
			_heroPartsRenderers[i].material = _baseHeroMaterials[i] ;
		}
		
		// Set base material
		for (int i = 0; i < _weaponsRenderers.Count; i++)
		{
			_weaponsRenderers[i].material = _baseWeaponMaterials[i];
		}
	}

	void SetMaterial(PlayerMatSet materialSet)
	{
		if (materialSet.TargetParts.Length > 0)
		{
			for (int j = 0; j < materialSet.TargetParts.Length; j++)
			{
				Material material = materialSet.TargetMaterial;
				if (materialSet.GetOldTexture)
				{
					// Each part gets its own copy of the set's material, holding that part's texture.
					material = new Material(material);
					material.SetTexture("_MainTex", materialSet.TargetParts[j].renderer.material.GetTexture("_MainTex"));
				}

				materialSet.TargetParts[j].renderer.material = material;
			}
		}
		else
		{
			for (int j = 0; j < _heroPartsRenderers.Count; j++)
			{
				Material material = materialSet.TargetMaterial;
				if (materialSet.GetOldTexture)
				{
					// Each part gets its own copy of the set's material. Taking the texture from the
					// saved base material keeps the original texture even when another set is
					// currently applied.
					material = new Material(material);
					material.SetTexture("_MainTex", _baseHeroMaterials[j].GetTexture("_MainTex"));
				}
				_heroPartsRenderers[j].material = material;
			}
		}
		// Weapons receive the shared TargetMaterial itself, without the texture copy.
		if (materialSet.Weapon)
		{
			for (int i = 0; i < _weaponsRenderers.Count; i++)
			{
				_weaponsRenderers[i].material = materialSet.TargetMaterial;
			}
		}
	}

	void SaveBaseHeroMaterials()
	{
		_baseHeroMaterials = new List<Material>();
		_heroPartsRenderers = new List<Renderer>();

		for (int i = 0; i < HeroParts.Count; i++)
		{
			_baseHeroMaterials.Add(HeroParts[i].renderer.material);
			_heroPartsRenderers.Add(HeroParts[i].renderer);
		}
	}

	void SaveBaseWeaponMaterials()
	{
		_baseWeaponMaterials = new List<Material>();
		_weaponsRenderers = new List<Renderer>();

		// Requires Start to have run so the weapon controls are set. Renderers and materials are
		// added in pairs, so both lists stay the same length.
		for (int i = 0; i < _distanceWeaponControl.weaponStruct.Length; i++)
		{
			if (_distanceWeaponControl.weaponStruct[i].HiddenWeapon != null)
			{
				// GetComponentInChildren skips inactive objects, so each weapon object is
				// activated briefly to find its renderer, then returned to its earlier active
				// state.
				bool active = _distanceWeaponControl.weaponStruct[i].HiddenWeapon.activeSelf;
				_distanceWeaponControl.weaponStruct[i].HiddenWeapon.SetActive(true);
				Renderer r = _distanceWeaponControl.weaponStruct[i].HiddenWeapon.GetComponentInChildren<Renderer>();
				if (r != null)
				{
					_baseWeaponMaterials.Add(r.material);
					_weaponsRenderers.Add(r);
				}
				_distanceWeaponControl.weaponStruct[i].HiddenWeapon.SetActive(active);
			}
			if (_distanceWeaponControl.weaponStruct[i].PreparedWeapon != null)
			{
				bool active = _distanceWeaponControl.weaponStruct[i].PreparedWeapon.activeSelf;
				_distanceWeaponControl.weaponStruct[i].PreparedWeapon.SetActive(true);
				Renderer r = _distanceWeaponControl.weaponStruct[i].PreparedWeapon.GetComponentInChildren<Renderer>();
				if (r != null)
				{
					_baseWeaponMaterials.Add(r.material);
					_weaponsRenderers.Add(r);
				}
				_distanceWeaponControl.weaponStruct[i].PreparedWeapon.SetActive(active);
			}
		}

		for (int i = 0; i < _meleeWeaponControl.weaponStruct.Length; i++)
		{
			if (_meleeWeaponControl.weaponStruct[i].HiddenWeapon != null)
			{
				bool active = _meleeWeaponControl.weaponStruct[i].HiddenWeapon.activeSelf;
				_meleeWeaponControl.weaponStruct[i].HiddenWeapon.SetActive(true);
				Renderer r = _meleeWeaponControl.weaponStruct[i].HiddenWeapon.GetComponentInChildren<Renderer>();
				if (r != null)
				{
					_baseWeaponMaterials.Add(r.material);
					_weaponsRenderers.Add(r);
				}
				_meleeWeaponControl.weaponStruct[i].HiddenWeapon.SetActive(active);
			}
			if (_meleeWeaponControl.weaponStruct[i].PreparedWeapon != null)
			{
				bool active = _meleeWeaponControl.weaponStruct[i].PreparedWeapon.activeSelf;
				_meleeWeaponControl.weaponStruct[i].PreparedWeapon.SetActive(true);
				Renderer r = _meleeWeaponControl.weaponStruct[i].PreparedWeapon.GetComponentInChildren<Renderer>();
				if (r != null)
				{
					_baseWeaponMaterials.Add(r.material);
					_weaponsRenderers.Add(r);
				}
				_meleeWeaponControl.weaponStruct[i].PreparedWeapon.SetActive(active);
			}
		}
	}
	#endregion //private methods
}
