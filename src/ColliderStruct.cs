/*
 * Wraps a GameObject, the MonoBehaviour that reported it and a ColliderType; two instances are
 * equal when GameObject and type match, whatever the behaviour, and the hash combines the same two
 * fields so equal instances hash alike.
 */
using UnityEngine;

using System;

public class ColliderStruct {

    public ColliderStruct(GameObject gameObject, MonoBehaviour monoBehaviour, ColliderType colliderType) 
    {
        GameObject = gameObject;
        MonoBehaviour = monoBehaviour;
        ColliderType = colliderType;
    }
 
    public GameObject GameObject { get; set; }
    public MonoBehaviour MonoBehaviour { get; set; }
    public ColliderType ColliderType { get; set; }

    override public bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }

        ColliderStruct colliderStruct = obj as ColliderStruct;
        // Casting to object makes this a plain reference test against null.
        if ((System.Object)colliderStruct == null)
        {
            return false;
        }

        return GameObject == colliderStruct.GameObject && ColliderType == colliderStruct.ColliderType;
    }

    public override int GetHashCode()
    {
        return GameObject.GetHashCode() ^ ColliderType.GetHashCode();
    }
}
