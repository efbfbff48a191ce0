/*
 * Fires thunder at random intervals: once a countdown runs out it resets, plays the particle
 * system and plays "Thunder" through the AudioPointer on this object.
 */
using System;
using UnityEngine;

public class Thunder : MonoBehaviour
{
    public float MinActivationTime;
    public float MaxActivationTime;
    private float currentActivationTime;
    private AudioPointer audioPointer;

    void Start()
    {
        audioPointer = GetComponent<AudioPointer>();
        ResetActivationTime();
    }

    void ResetActivationTime()
    {
        // Picks a time uniformly between Min and Max: Min 5, Max 15 and a random value of 0.3 give
        // 8 seconds.
        currentActivationTime = MinActivationTime +
                                UnityEngine.Random.value * (MaxActivationTime - MinActivationTime);
    }

    void Update()
    {
        currentActivationTime -= Time.deltaTime;
        if (currentActivationTime <= 0)
        {
            ResetActivationTime();
            particleSystem.Play();
            // -1 keeps the list's own delay.
            audioPointer.Play("Thunder", -1);
        }
    }
}
