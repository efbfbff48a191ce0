/*
 * On first contact in the Move state the item attaches to the player and waits two seconds; later
 * contacts in the MoveAfterWait state go to the base item behaviour.
 */
using UnityEngine;
using System.Collections;

public class CollectionItem : Item
{
    protected override void AffectPlayer()
    {
        if (_state == State.Move)
        {
            containerTransform.parent = player.transform;
            _state = State.Wait;            
            StartCoroutine(magnet(2));
        }      

        if (_state == State.MoveAfterWait)
            base.AffectPlayer();
    }

    IEnumerator magnet(float time)
    {
        yield return new WaitForSeconds(time);
        _state = State.MoveAfterWait;
        Height = 0.7f;
        Speed = 0.7f;
    }
}
