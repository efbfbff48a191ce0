/*
 * Keeps one shared hero model with a full-body camera and a face camera, which other UI components
 * render into textures. Get creates the instance from a Resources prefab only while the static
 * reference count is above zero. DeleteReference destroys the instance when the count drops to
 * zero. Each Set...State method turns on one camera, sets its position, orthographic size, aspect
 * and idle animation, and records the mode that SetDefaultRotation reads. The enabled state of
 * each camera is also kept in private flags, so SetVisibleNotActiveStuff can hide everything and
 * later restore the earlier state.
 */
using UnityEngine;

public class EquipmentHero : MonoBehaviour
{
    public Camera heroCamera;
    public Camera faceCamera;
    public Transform heroHolder;
    public new Animation animation;

    public Vector3 fullHeroCameraPosition;

    public Vector3 faceHeroCameraPosition;

    public float fullHeroCameraSize;

    public float faceHeroCameraSize;

    public Transform swordBoneTransform;
    private Quaternion swordRotation;

    private static EquipmentHero _instance;

    private EquipmentHeroRT.Mode mode = EquipmentHeroRT.Mode.FULL_EQUIP;
    private bool _heroCameraEnabled;
    private bool _faceCameraEnabled;

    private static int _refCount = 0;

    public static void AddReference()
    {
        _refCount++;
    }

    public static void DeleteReference()
    {
        // Clamping at zero keeps unmatched DeleteReference calls from driving the count negative.
        _refCount = Mathf.Max(_refCount - 1, 0);

        if (_refCount == 0 && _instance != null)
            Destroy(_instance.gameObject);
    }

    public static EquipmentHero Get
    {
        get
        {
            // With no references, a missing instance is not created and Get returns null.
            if (_instance == null && _refCount > 0)
            {
                GameObject go     = Resources.Load("UI/tablet/EquipmentHero") as GameObject;
                GameObject goPref = Instantiate(go) as GameObject;
                // Instantiate adds a suffix to the clone's name, so copying the prefab name keeps
                // the original name.
                goPref.name = go.name;
                _instance   = goPref.GetComponent<EquipmentHero>();
            }

            return _instance;
        }
    }

    // MonoBehaviour callbacks

    private void Awake()
    {
        // Awake also sets _instance, so the object created in Get registers itself; both cameras
        // start disabled until a state method enables one.
        _instance = this;
        heroCamera.enabled = false;
        _heroCameraEnabled = false;
        faceCamera.enabled = false;
        _faceCameraEnabled = false;
        swordRotation = swordBoneTransform.localRotation;
    }

    public void SetDefaultRotation()
    {
        // FULL_DISCOUNT turns the holder to 270 degrees around Y; every other mode keeps 225.
        float angle = 225f;
        switch (mode)
        {
            case EquipmentHeroRT.Mode.FULL_DISCOUNT:	angle = 270f;	break;
        }

        heroHolder.localRotation = Quaternion.Euler(0f, angle, 0f);
    }

    public void SetDiscountState()
    {
        heroHolder.gameObject.SetActive(false);

        mode = EquipmentHeroRT.Mode.FULL_DISCOUNT;
        // Only the hero camera is switched on here; the face camera and its flag keep whatever
        // state they already had.
        heroCamera.enabled = true;
        _heroCameraEnabled = true;
        heroCamera.transform.localPosition = fullHeroCameraPosition;
        heroCamera.orthographicSize = fullHeroCameraSize;
        // EquipmentHeroRT uses this aspect for the texture width: a 1300-pixel-high desktop
        // discount texture becomes 0.7 * 1300 = 910 pixels wide.
        heroCamera.aspect = 0.7f;

        heroHolder.gameObject.SetActive(true);

        // Mobile devices play a separate idle clip in this state, and unlike the other two states
        // this one does not reset the sword bone.
        if (evbenia.plugins.DeviceInfo.Get.IsMobile)
        {
            animation.Play("InventoryIdle_1new", PlayMode.StopAll);
        }
        else
        {
            animation.Play("InventoryIdle01", PlayMode.StopAll);
        }
    }

    public void SetFullHeroState()
    {
        heroHolder.gameObject.SetActive(false);

        mode                               = EquipmentHeroRT.Mode.FULL_EQUIP;
        heroCamera.enabled                 = true;
        _heroCameraEnabled                 = true;
        heroCamera.transform.localPosition = fullHeroCameraPosition;
        heroCamera.orthographicSize        = fullHeroCameraSize;
        heroCamera.aspect                  = 0.5f;

        heroHolder.gameObject.SetActive(true);

        // Puts the sword bone back to the local rotation captured in Awake.
        swordBoneTransform.localRotation = swordRotation;

        animation.Play("InventoryIdle01", PlayMode.StopAll);
    }

    public void SetFaceHeroState()
    {
        heroHolder.gameObject.SetActive(false);

        mode                               = EquipmentHeroRT.Mode.FACE;
        faceCamera.enabled                 = true;
        _faceCameraEnabled                 = true;
        faceCamera.transform.localPosition = faceHeroCameraPosition;
        faceCamera.orthographicSize        = faceHeroCameraSize;
        faceCamera.aspect                  = 1f;

        heroHolder.gameObject.SetActive(true);
        swordBoneTransform.localRotation = swordRotation;

        animation.Play("InventoryIdle01", PlayMode.StopAll);
    }

    private bool IsSkipChangeVisibleHero()
    {
        // While any of these windows exists, SetVisibleNotActiveStuff restores the saved camera
        // state instead of hiding the hero.
        return EnterPVPWindow.Get != null ||
            EquipmentWindow.Get != null ||
            DiscountWindow.Get != null ||
            HolidayEventWindow.Get != null;
    }

    public void SetVisibleNotActiveStuff(bool visible)
    {
        if (visible || IsSkipChangeVisibleHero())
        {
            heroCamera.enabled = _heroCameraEnabled;
            faceCamera.enabled = _faceCameraEnabled;
            // The holder stays active if either camera was enabled by a state method.
            heroHolder.gameObject.SetActive(_heroCameraEnabled || _faceCameraEnabled);
        }
        else
        {
            heroCamera.enabled = false;
            faceCamera.enabled = false;
            heroHolder.gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        // Clearing the static instance lets a later Get load a fresh prefab.
        _instance = null;
    }
}
