using UnityEngine;

/// <summary>
/// Marks the trail mesh of a weapon, which keeps its own material.
/// </summary>
public class Trail : MonoBehaviour
{
}
