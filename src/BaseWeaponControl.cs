/*
 * Manages weapon slots, each pairing an object shown while hidden, an object shown while drawn and
 * the BaseWeapon found under the drawn one. Start loads weapons through the overridable LoadWeapon
 * and draws them when DontHideWeapon is set. ShowWeapon and HideWeapon flip which object of each
 * slot is active. SetNewWeapon replaces a slot's models with copies of a prefab and refreshes its
 * BaseWeapon.
 */
using UnityEngine;

public class BaseWeaponControl : MonoBehaviour {
	[SerializeField]
	public WeaponStruct[] weaponStruct;
	public bool DontHideWeapon;
	public bool ZeroWeaponDamage;
	
	void Start ()
	{
		LoadWeapon ();
		if (DontHideWeapon) {
			ShowWeapon ();
		}
	}
	
	public void UpdateBaseWeapon ()
	{
		for (int i=0; i < weaponStruct.Length; i++) {
			// Any slot without a weapon, or whose weapon sits on a GameObject other than this one,
			// triggers one rescan of every slot.
			if (weaponStruct [i].baseWeapon == null || weaponStruct [i].baseWeapon.gameObject != gameObject) {
				getBaseWeapon ();
				break;
			}
		}
	}
	
	protected void getBaseWeapon ()
	{
		for (int i=0; i < weaponStruct.Length; i++) {
			if (weaponStruct [i].PreparedWeapon != null) {
				// GetComponentInChildren skips inactive objects, so the GetComponent fallback
				// still finds a weapon on an inactive prepared object itself.
				weaponStruct [i].baseWeapon = weaponStruct [i].PreparedWeapon.GetComponentInChildren<BaseWeapon> ();
				if (weaponStruct [i].baseWeapon == null) {
					weaponStruct [i].baseWeapon = weaponStruct [i].PreparedWeapon.GetComponent<BaseWeapon> ();
				}
			}
		}
	}
	
	public virtual void LoadWeapon ()
	{
		
	}
	
	public virtual void ShowWeapon ()
	{
		for (int i=0; i < weaponStruct.Length; i++) {
			if (weaponStruct [i].HiddenWeapon != null) {
				weaponStruct [i].HiddenWeapon.SetActive (false);
			}
			if (weaponStruct [i].PreparedWeapon != null) {
				weaponStruct [i].PreparedWeapon.SetActive (true);
			}
		}
	}

	public virtual void HideWeapon ()
	{
		if (DontHideWeapon) {
			return;
		}
		for (int i=0; i < weaponStruct.Length; i++) {
			if (weaponStruct [i].HiddenWeapon != null) {
				weaponStruct [i].HiddenWeapon.SetActive (true);
			}
			if (weaponStruct [i].PreparedWeapon != null) {
				weaponStruct [i].PreparedWeapon.SetActive (false);
			}
		}
	}
	
	public virtual int GetDamageValue ()
	{
		int damage = 0;
		// Sums each slot's damage and skips empty slots: slots of 10 and 4 give 14, and no slots
		// give 0.
		for (int i=0; i < weaponStruct.Length; i++) {
			if (weaponStruct [i].baseWeapon != null) {
				damage += weaponStruct [i].baseWeapon.GetDamageValue ();
			}
		}
		return damage;
	}
	
	public void SetNewWeapon (GameObject iWeapon, int iWeaponIndex)
	{
		// A null prefab leaves the slot unchanged; iWeaponIndex must be a valid slot index.
		if (iWeapon == null) {
			return;
		}
		if (weaponStruct [iWeaponIndex].HiddenWeapon != null) {
			bool hiddenWasActive = weaponStruct [iWeaponIndex].HiddenWeapon.activeSelf;
			// Activates the holder for the swap and restores its earlier state afterwards.
			weaponStruct [iWeaponIndex].HiddenWeapon.SetActive (true);
			// The index stays at 0. Each pass detaches the first child before Destroy, which Unity
			// defers, so childCount drops at once and the loop ends when the holder is empty.
			for (int i=0; i < weaponStruct[iWeaponIndex].HiddenWeapon.transform.childCount; i--, i++) {
				GameObject curObj = weaponStruct [iWeaponIndex].HiddenWeapon.transform.GetChild (0).gameObject;
				curObj.transform.parent = null;
				Destroy (curObj);
			}
			GameObject destroHidden = (GameObject)Instantiate (iWeapon, Vector3.zero, Quaternion.identity);
			destroHidden.transform.parent = weaponStruct [iWeaponIndex].HiddenWeapon.transform;
			// Copies the holder's layer onto the new model and all its children.
			destroHidden.SetLayerRecursively (destroHidden.transform.parent.gameObject.layer);
			destroHidden.transform.localPosition = Vector3.zero;
			destroHidden.transform.localRotation = Quaternion.identity;
			destroHidden.transform.localScale = Vector3.one;
			weaponStruct [iWeaponIndex].HiddenWeapon.SetActive (hiddenWasActive);
		}
		if (weaponStruct [iWeaponIndex].PreparedWeapon != null) {
			bool preparedWasActive = weaponStruct [iWeaponIndex].PreparedWeapon.activeSelf;
			weaponStruct [iWeaponIndex].PreparedWeapon.SetActive (true);
			for (int i=0; i < weaponStruct[iWeaponIndex].PreparedWeapon.transform.childCount; i--, i++) {
				GameObject curObj = weaponStruct [iWeaponIndex].PreparedWeapon.transform.GetChild (0).gameObject;
				curObj.transform.parent = null;
				Destroy (curObj);
			}
			GameObject destroy = (GameObject)Instantiate (iWeapon, Vector3.zero, Quaternion.identity);
			destroy.transform.parent = weaponStruct [iWeaponIndex].PreparedWeapon.transform;
			destroy.SetLayerRecursively (destroy.transform.parent.gameObject.layer);
			destroy.transform.localPosition = Vector3.zero;
			destroy.transform.localRotation = Quaternion.identity;
			destroy.transform.localScale = Vector3.one;
			// The holder is still active here, so GetComponentInChildren, which skips inactive
			// objects, can find the new weapon.
			weaponStruct [iWeaponIndex].baseWeapon = weaponStruct [iWeaponIndex].PreparedWeapon.GetComponentInChildren<BaseWeapon> ();
			weaponStruct [iWeaponIndex].PreparedWeapon.SetActive (preparedWasActive);
			if (ZeroWeaponDamage) {
				// Zeroes damage on the spawned copy, not the prefab.
				weaponStruct [iWeaponIndex].baseWeapon.Damage = 0;
			}
		}
	}
}
