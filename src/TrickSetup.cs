/*
 * Serializable trick tuning: three time scales, three zone fractions that sum to 1, and a change
 * time.
 */
using UnityEngine;
using System;

[Serializable]
public class TrickSetup
{
    public float[] TimeScale = new[] { 0.25f, 0.5f, 0.75f };
    public float[] TrickZonePecent = new[] { 0.2f, 0.3f, 0.5f }; 
    public float ChangeTime = 0.1f;
}
