/*
 * Scales this object uniformly by the device's phone UI factor when it starts and again each time
 * it is enabled.
 */
using UnityEngine;
using evbenia.plugins;

public class PhoneUiAutoScale : MonoBehaviour
{
    private void Start()
    {
        float scale = DeviceInfo.Get.phoneUiScale;
        // A factor of about 1 leaves the current local scale as it is rather than resetting it to
        // one.
        if (!Mathf.Approximately( scale, 1))
        {
            transform.localScale = new Vector3(scale, scale, scale);
        }
    }

    private void OnEnable()
    {
        Start();
    }
}
