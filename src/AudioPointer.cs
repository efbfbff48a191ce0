/*
 * Spawns the AudioList prefabs named in AudioSourceName from "Sounds/AudioSources/" as children of
 * this object. Loaded prefabs are cached in a static dictionary shared by every pointer. The
 * spawned lists are kept by prefab name so Play, Stop and getDelayByName can reach them. With
 * isNeedRegisterInAudioManager they are also registered in AudioManager under this object's name
 * plus the prefab name, and OnDestroy removes those entries with the same keys.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class AudioPointer : MonoBehaviour
{
    public bool isNeedRegisterInAudioManager = false;
    public string[] AudioSourceName;
    private Dictionary<string, AudioList> audioSourceDict;
    public bool PlayOnStart;
    /// <summary>
    /// Read only in Start, so MuteForFakeLoad has effect only when called before Start runs.
    /// </summary>
    private bool isMuteForFakeLoad = false;
    /// <summary>
    /// Keyed by full resource path and cached even when the load returns null, so a missing prefab
    /// is looked up only once.
    /// </summary>
    public static Dictionary<string, GameObject> AudioSourceDict;

    void Start()
    {
        if (AudioSourceName.Length > 0)
        {
            audioSourceDict = new Dictionary<string, AudioList>();
            for (int i = 0; i < AudioSourceName.Length; i++)
            {
                if (AudioSourceName[i].Length > 0)
                {
                    if (AudioSourceDict == null)
                        AudioSourceDict = new Dictionary<string, GameObject>();
                    string path = "Sounds/AudioSources/" + AudioSourceName[i];
                    GameObject container;
                    if (AudioSourceDict.ContainsKey(path))
                        container = AudioSourceDict[path];
                    else
                    {
                        container = (GameObject)Resources.Load(path);
                        AudioSourceDict.Add(path, container);
                    }

                    if (container != null)
                    {
                        GameObject spawnAP = (GameObject) Instantiate(container, gameObject.transform.position,
                            gameObject.transform.localRotation);
                        spawnAP.transform.parent = gameObject.transform;
                        // Naming the instance after the prefab makes aList.name equal the
                        // dictionary key, which keeps the registration and the removal in
                        // OnDestroy in step.
                        spawnAP.name = container.name;
                        AudioList aList = spawnAP.GetComponent<AudioList>();
                        if (aList != null)
                        {
                            // Duplicate names in AudioSourceName still spawn an instance each, but
                            // only the first is reachable by name.
                            if (!audioSourceDict.ContainsKey(container.name))
                            {
                                audioSourceDict.Add(container.name, aList);
                            }
                            aList.PlayOnStart = PlayOnStart;
                            if (isNeedRegisterInAudioManager)
                            {
                                AudioManager.AddAudioList(gameObject.name + aList.name, aList);
                            }
                        }

                        if (isMuteForFakeLoad)
                        {
                            AudioSource source = spawnAP.GetComponent<AudioSource>();
                            source.mute = true;
                        }
                    }
                }
            }
        }
    }

    public void MuteForFakeLoad()
    {
        isMuteForFakeLoad = true;
    }

    /// <summary>
    /// A non-negative iCustomDelay overrides Delay for this call only, and the old value is
    /// restored right after Play. For example, with Delay 0.5, Play("x", 0) passes 0 and then sets
    /// 0.5 back.
    /// </summary>
    public void Play(string iName, float iCustomDelay = -1)
    {
        if (audioSourceDict != null && audioSourceDict.ContainsKey(iName))
        {
            float prevDelay = audioSourceDict[iName].Delay;
            if (iCustomDelay >= 0)
            {
                audioSourceDict[iName].Delay = iCustomDelay;
            }
            audioSourceDict[iName].Play();
            audioSourceDict[iName].Delay = prevDelay;
        }
    }

    /// <summary>
    /// Unknown names, or a pointer whose Start spawned nothing, give 0.
    /// </summary>
    public float getDelayByName(string iName)
    {
        if (audioSourceDict != null && audioSourceDict.ContainsKey(iName))
        {
            return audioSourceDict[iName].Delay;
        }

        return 0f;
    }

    public void Stop(string iName)
    {
        if (audioSourceDict != null && audioSourceDict.ContainsKey(iName))
        {
            audioSourceDict[iName].Stop();           
        }       
    }

    /// <summary>
    /// Stops every spawned list by walking the dictionary keys.
    /// </summary>
    public void Stop()
    {
        if (audioSourceDict != null)
        {
            IDictionaryEnumerator it = audioSourceDict.GetEnumerator();
            while(it.MoveNext())
            {
                string name = it.Key.ToString();
                Stop(name);
            }

        }
    }
    void OnDestroy()
    {
        if (isNeedRegisterInAudioManager && audioSourceDict != null)
        {
            IDictionaryEnumerator it = audioSourceDict.GetEnumerator();
            while (it.MoveNext())
            {
                string name = it.Key.ToString();
                AudioManager.RemoveAudioList(gameObject.name + name);
            }
        }
    }

    /// <summary>
    /// Reapplies PlayOnStart to every spawned list when the object is reused, and does nothing when
    /// PlayOnStart is false.
    /// </summary>
    public void OnPoolActivate()
    {
        if (PlayOnStart && audioSourceDict != null)
        {
            IDictionaryEnumerator it = audioSourceDict.GetEnumerator();
            while (it.MoveNext())
            {
                string name = it.Key.ToString();
                audioSourceDict[name].PlayOnStart = PlayOnStart;
            }
        }
    }
}
