/*
 * Rotates the object every frame by SpinSpeed degrees per second on each axis.
 */
using UnityEngine;

public class Spin : MonoBehaviour
{
    public Vector3 SpinSpeed;

    void Update()
    {
        this.transform.Rotate(this.SpinSpeed * Time.deltaTime);
    }
}
