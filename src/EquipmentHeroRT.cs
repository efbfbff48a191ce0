/*
 * Displays the shared EquipmentHero in an NGUI UITexture by pointing one of the hero's cameras at
 * a RenderTexture. Setup takes an EquipmentHero reference only on its first call. It then sets the
 * hero's state for this component's mode, creates the render texture once and sizes the widget.
 * OnDestroy clears the widget's texture and releases both the reference and the render texture.
 * OnDrag spins the hero holder in every mode except FACE.
 */
using UnityEngine;

public class EquipmentHeroRT : MonoBehaviour
{
    public int  textureHeght;
    public bool isNeedToDestroy;
    public float heroRotateSpeed = 60f;
    public Mode mode = Mode.FULL_EQUIP;

    public enum Mode
    {
        FACE,
        FULL_EQUIP,
        FULL_PVP,
        FULL_DISCOUNT
    }

    private bool _isFirstInit = true;
    private EquipmentHero   _equipmentHero;
    private RenderTexture   _equipmentHeroRT;

    public void Setup()
    {
        if (_isFirstInit)
        {
            _isFirstInit = false;
            EquipmentHero.AddReference();
        }

        // If Get returns null nothing is configured; a later Setup call tries again without taking
        // another reference.
        if (EquipmentHero.Get == null)
            return;

        SetupEquipmentHero();
        SetupEquipmentHeroRT();
    }

    private void OnDestroy()
    {
        GetComponent<UITexture>().mainTexture = null;

        // The reference is released whenever Setup took one, even if the hero was not yet available.
        if (!_isFirstInit)
            EquipmentHero.DeleteReference();

        if (_equipmentHeroRT != null)
            _equipmentHeroRT.Release();
    }

    private void SetupEquipmentHero()
    {
        _equipmentHero = EquipmentHero.Get;

        // FULL_PVP reuses the discount setup, so the hero's own mode becomes FULL_DISCOUNT and its
        // default rotation is 270 degrees.
        switch (mode)
        {
            case Mode.FACE:
                _equipmentHero.SetFaceHeroState();
                break;
            case Mode.FULL_PVP:
            case Mode.FULL_DISCOUNT:
                _equipmentHero.SetDiscountState();
                break;
            case Mode.FULL_EQUIP:
                _equipmentHero.SetFullHeroState();
                break;
        }
        _equipmentHero.SetDefaultRotation();
    }

    private void SetupEquipmentHeroRT()
    {
        Camera cameraComponent;
        int USED_TEXTURE_HEIGHT = 0;
        if (mode == Mode.FACE)
            cameraComponent = _equipmentHero.faceCamera;
        else
            cameraComponent = _equipmentHero.heroCamera;

        // The texture is created only once, sized from the camera aspect that SetupEquipmentHero
        // has just set. Example: FULL_EQUIP on desktop gives 0.5 * 1000, a 500x1000 texture with a
        // 16-bit depth buffer. Later Setup calls reuse this texture even if the mode has changed.
        if (_equipmentHeroRT == null)
        {
            switch (mode)
            {
                case Mode.FACE:				USED_TEXTURE_HEIGHT = evbenia.plugins.DeviceInfo.Get.IsMobile ? 180 : 200;		break;
                case Mode.FULL_EQUIP:		USED_TEXTURE_HEIGHT = evbenia.plugins.DeviceInfo.Get.IsMobile ? 600 : 1000;	break;
                case Mode.FULL_PVP:			USED_TEXTURE_HEIGHT = evbenia.plugins.DeviceInfo.Get.IsMobile ? 650 : 1150;	break;
                case Mode.FULL_DISCOUNT:	USED_TEXTURE_HEIGHT = evbenia.plugins.DeviceInfo.Get.IsMobile ? 1100 : 1300;	break;
            }
            int width_rt = (int) (cameraComponent.aspect * USED_TEXTURE_HEIGHT);
            _equipmentHeroRT = new RenderTexture(width_rt, USED_TEXTURE_HEIGHT, 16, RenderTextureFormat.ARGB32);
        }

        cameraComponent.targetTexture = _equipmentHeroRT;

        UITexture uiTexture = GetComponent<UITexture>();
        uiTexture.mainTexture = _equipmentHeroRT;
        // A nonzero textureHeght fixes the widget height and derives the width from the camera
        // aspect; zero sizes the widget to the texture's own pixels.
        if (textureHeght != 0)
        {
            uiTexture.height = textureHeght;
            uiTexture.width = (int)(cameraComponent.aspect * textureHeght);
        }
        else
        {
            uiTexture.MakePixelPerfect();
        }
    }

    // Callbacks

    private void OnDrag(Vector2 delta)
    {
        if (mode == Mode.FACE)
            return;

        // Example: delta.x 10 at speed 60 and frame time 0.02 gives -12 degrees; any step beyond
        // 15 degrees either way is clamped.
        float angleValueX = -delta.x * heroRotateSpeed * Time.deltaTime;

        angleValueX = Mathf.Clamp(angleValueX, -15f, 15f);

        _equipmentHero.heroHolder.Rotate(Vector3.up, angleValueX);
    }
}
