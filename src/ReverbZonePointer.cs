/*
 * Spawns the reverb zone prefabs named in ReverZoneName from "Sounds/ReverbZones/" as children at
 * this object's position. A static dictionary, shared by every pointer, caches each loaded prefab
 * by path. Null load results are cached too, so a missing prefab is looked up once and then
 * skipped. Empty names are ignored, and a name listed twice spawns twice.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReverbZonePointer : MonoBehaviour
{
    public string[] ReverZoneName;
    private static Dictionary<string, GameObject> _reverbZonesDict = null;
    void Start()
    {
        if (ReverZoneName.Length > 0)
        {
            if (_reverbZonesDict == null)
            {
                _reverbZonesDict = new Dictionary<string, GameObject>();
            }
            for (int i = 0; i < ReverZoneName.Length; i++)
            {
                if (ReverZoneName[i].Length > 0)
                {
                    string path = "Sounds/ReverbZones/" + ReverZoneName[i];
                    GameObject container;
                    if (_reverbZonesDict.ContainsKey(path))
                        container = _reverbZonesDict[path];
                    else
                    {
                        container= (GameObject)Resources.Load(path);
                        _reverbZonesDict.Add(path, container);
                    }
                    
                    if (container != null)
                    {
                        GameObject spawnRZ = (GameObject) Instantiate(container, gameObject.transform.position,
                            gameObject.transform.localRotation);
                        spawnRZ.transform.parent = gameObject.transform;
                        spawnRZ.name = container.name;
                    }
                }
            }
        }
    }
}
