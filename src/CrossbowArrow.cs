/*
 * Moves an arrow toward a point each frame and damages its target on contact. While fire is set,
 * the arrow turns to face the aim point and closes a share of the remaining distance, and that
 * share grows as LerpSpeed accelerates. Without a target it expires after LifeTime with a hit
 * effect.
 */
using System.Collections;
using UnityEngine;

public class CrossbowArrow : BaseShell
{
    public string AudioSource;
    private AudioPointer audioPointer;

    protected override void Update()
    {
        base.Update();

        if (fire)
        {
            transform.LookAt(dummyTarget + shift);
            // The lerp factor is LerpSpeed times frame time, so 5 × 0.02 moves 10% of the
            // remaining gap; Vector3.Lerp clamps factors above 1.
            transform.position = Vector3.Lerp(transform.position, dummyTarget + shift, LerpSpeed * Time.deltaTime);
            LerpSpeed += Acceleration * Time.deltaTime;

            if (target == null)
            {
                LifeTime -= Time.deltaTime;

                if (LifeTime < 0.0f)
                {
                    PlaySound();
                    ShowHitEffect(transform.position);
                    fire = false;
                    StartCoroutine(destroyAfterDelay());
                }
            }
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        // Other colliders are ignored; the object is destroyed two seconds after the hit.
        if (target != null && collider.gameObject == target)
        {
            ShowHitEffect(transform.position);
            StartCoroutine(destroyAfterDelay());

            if (collider.gameObject.tag == "Player")
            {
                DealDamageToPlayer();
            }
            else
            {
                DealDamageToMOB();
            }
        }
    }

    protected override void DealDamageToMOB()
    {
        base.DealDamageToMOB();
        PlaySound();
    }

    private void PlaySound()
    {
        if (audioPointer == null)
        {
            audioPointer = GetComponent<AudioPointer>();
        }

        if (audioPointer != null && !string.IsNullOrEmpty(AudioSource))
        {
            audioPointer.Play(AudioSource, -1.0f);
        }
    }

    IEnumerator destroyAfterDelay()
    {
        yield return new WaitForSeconds(2);
        Destroy(gameObject);
    }
}
