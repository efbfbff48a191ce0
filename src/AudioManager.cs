/*
 * Holds static registries of named AudioLists, named shuffle lists, and per-name lists of playing
 * objects. It also holds static mute and volume settings that the setters push to every registered
 * list. The component instantiates the per-setting, menu and rage music prefabs under the camera
 * in Start. Each Update then applies music mute and volume to those lists. It also switches
 * between setting music, menu music (CurrentSettingId 0) and rage music. SetMusicVolume and
 * SetMusicMute reach the component only through the static fields it compares against each frame.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A shuffle order with a cursor that wraps around in both directions.
/// </summary>
public class SharedShuffleClass
{
    public int[] Shuffle;
    private int index = 0;

    /// <summary>
    /// Shuffle must be assigned before Index is set. With a length of 4, setting 4 gives 0 and
    /// setting -1 gives 3.
    /// </summary>
    public int Index
    {
        get
        {
            return index;
        }
        set
        {
            if (value >= Shuffle.Length)
                index = 0;
            else if (value < 0)
                index = Shuffle.Length-1;
            else
                index = value;
        }
    }
}

[Serializable]
public class AudioSettingId
{
    public int SettingId;
    public GameObject Prefab;
    public AudioList AudioList;
}

public class AudioManager : MonoBehaviour
{

    /// <summary>
    /// Update reads this each frame to pick music: 0 selects menu music, and values above 0 select
    /// the matching AudioSettingId and allow rage music.
    /// </summary>
    public static int CurrentSettingId = 0;
    public AudioSettingId[] AudioSettingIdList;
    public AudioSettingId MenuMusic;
    public AudioSettingId RageMusic;

    private static Dictionary<string, AudioList> AudioListDict = new Dictionary<string, AudioList>();
    /// <summary>
    /// Groups objects by GameObject.name, so all instances that share a name share one list.
    /// </summary>
    private static Dictionary<string, List<GameObject>> PlayingCounter = new Dictionary<string, List<GameObject>>();
    private static Dictionary<string, SharedShuffleClass> ShuffleDict = new Dictionary<string, SharedShuffleClass>();
    private int _lastSettingId;
    private bool _lastRageState;
    private static bool _isMusicMute;
    private bool _lastMusicMute;
    private static bool _isSoundMute;
    private static float _musicVolMod;

    /// <summary>
    /// Set by SetMusicVolume so the next Update pushes the new volume to this component's own music
    /// sources.
    /// </summary>
    private static bool _volumeChanged = false;

    private static float _soundVolMod;


    private GameObject cameraGameObject;

    /// <summary>
    /// Each prefab is parented to the camera at local zero. Its AudioList is stored back into the
    /// setting, and Update relies on that.
    /// </summary>
    private void Start()
    {
        // -1 matches no setting, so the first Update always takes the setting-change branch; with
        // CurrentSettingId 0 it starts menu music.
        _lastSettingId = -1;
        cameraGameObject = CameraController.Get.gameObject;
        foreach (var aSetting in AudioSettingIdList)
        {
            GameObject currentAudio = (GameObject) Instantiate(aSetting.Prefab);
            currentAudio.name = aSetting.Prefab.name;
            currentAudio.transform.parent = cameraGameObject.transform;
            currentAudio.transform.localPosition = Vector3.zero;
            aSetting.AudioList = currentAudio.GetComponent<AudioList>();
        }

        GameObject music4Rage = (GameObject) Instantiate(MenuMusic.Prefab);
        music4Rage.name = MenuMusic.Prefab.name;
        music4Rage.transform.parent = cameraGameObject.transform;
        music4Rage.transform.localPosition = Vector3.zero;
        MenuMusic.AudioList = music4Rage.GetComponent<AudioList>();

        GameObject rageAudio = (GameObject) Instantiate(RageMusic.Prefab);
        rageAudio.name = RageMusic.Prefab.name;
        rageAudio.transform.parent = cameraGameObject.transform;
        rageAudio.transform.localPosition = Vector3.zero;
        RageMusic.AudioList = rageAudio.GetComponent<AudioList>();
    }

    private void Update()
    {
        // _lastMusicMute starts false, so nothing is applied on the first frame unless music is
        // muted or a volume was set.
        if (_lastMusicMute != IsMusicMute || _volumeChanged)
        {
            _lastMusicMute = _isMusicMute;
            _volumeChanged = false;
            
            AudioSource source = null;
            
            foreach (var aSetting in AudioSettingIdList)
            {
                aSetting.AudioList.SoundMod = _musicVolMod;
                
                source = aSetting.AudioList.GetComponent<AudioSource>();
                source.mute = _isMusicMute;
                source.volume = _musicVolMod;
            }
            
            source = RageMusic.AudioList.GetComponent<AudioSource>();
            RageMusic.AudioList.SoundMod = _musicVolMod;
            source.mute = _isMusicMute;
            source.volume = _musicVolMod;

            source = MenuMusic.AudioList.GetComponent<AudioSource>();
            MenuMusic.AudioList.SoundMod = _musicVolMod;
            source.mute = _isMusicMute;
            source.volume = _musicVolMod;
        }

        // Rage only matters outside the menu, because CurrentSettingId must be above 0. When rage
        // starts, every setting list stops and rage music plays. When rage ends, rage stops and
        // only the current setting's list resumes.
        if (_lastRageState != player.PlayerLevelInfo.Get.IsRageActive && CurrentSettingId > 0)
        {
            if (player.PlayerLevelInfo.Get.IsRageActive)
            {
                foreach (var aSetting in AudioSettingIdList)
                {
                    aSetting.AudioList.Stop();
                }
                
                RageMusic.AudioList.Play();
            }
            else
            {
                RageMusic.AudioList.Stop();
                foreach (var aSetting in AudioSettingIdList)
                {
                    if (aSetting.SettingId == CurrentSettingId)
                    {
                        aSetting.AudioList.Play();
                    }
                }
            }

            _lastRageState = player.PlayerLevelInfo.Get.IsRageActive;
            // Recording the setting here keeps the setting-change branch from also firing on the
            // next frame.
            _lastSettingId = CurrentSettingId;
        }
        else if (_lastSettingId != CurrentSettingId)
        {
            foreach (var aSetting in AudioSettingIdList)
            {

                if (aSetting.SettingId == _lastSettingId)
                {
                    aSetting.AudioList.Stop();
                }
                else if (aSetting.SettingId == CurrentSettingId)
                {
                    aSetting.AudioList.Play();
                }
            }
            if (CurrentSettingId == 0)
            {
                MenuMusic.AudioList.Play();

                RageMusic.AudioList.Stop();
            }
            else if (_lastSettingId == 0)
            {
                MenuMusic.AudioList.Stop();
            }
            _lastSettingId = CurrentSettingId;
        }
    }



    /// <summary>
    /// The first list registered under a name wins, and later adds with the same name are ignored.
    /// </summary>
    public static void AddShuffleList(string iName, SharedShuffleClass iSharedShuffle)
    {
        if (!ShuffleDict.ContainsKey(iName))
        {
            ShuffleDict.Add(iName, iSharedShuffle);
        }
    }

    public static void RemoveShuffleList(string iName)
    {
        if (ShuffleDict.ContainsKey(iName))
        {
            ShuffleDict.Remove(iName);
        }
    }

    public static SharedShuffleClass GetShuffleList(string iName)
    {
        return ShuffleDict.ContainsKey(iName) ? ShuffleDict[iName] : null;
    }

    /// <summary>
    /// As with shuffle lists, duplicate names keep the list registered first.
    /// </summary>
    public static void AddAudioList(string iName, AudioList iAudioList)
    {
        if (!AudioListDict.ContainsKey(iName))
        {
            AudioListDict.Add(iName, iAudioList);
        }
    }

    public static void RemoveAudioList(string iName)
    {
        if (AudioListDict.ContainsKey(iName))
        {
            AudioListDict.Remove(iName);
        }
    }

    public static void Play(string iName)
    {
        if (AudioListDict.ContainsKey(iName))
        {
            // A music list registered after the last SetMusicMute call was never updated by it, so
            // the current mute is applied before playing.
            if (AudioListDict[iName].isMusic)
            {
                AudioListDict[iName].SetMute(_isMusicMute);
            }
            AudioListDict[iName].Play();
        }
    }

    public static void Stop(string iName)
    {
        if (AudioListDict.ContainsKey(iName))
        {
            AudioListDict[iName].Stop();
        }
    }

    /// <summary>
    /// Adds this object under its name, creating the list on first use; the same object added twice
    /// is counted twice.
    /// </summary>
    public static void AddCounter(GameObject gameObject)
    {
        if (!PlayingCounter.ContainsKey(gameObject.name))
        {
            PlayingCounter.Add(gameObject.name, new List<GameObject>());
        }
        PlayingCounter[gameObject.name].Add(gameObject);
    }

    /// <summary>
    /// Empty lists are dropped, so GetCounter then returns 0 for that name.
    /// </summary>
    public static void RemoveCounter(GameObject gameObject)
    {
        if (PlayingCounter.ContainsKey(gameObject.name))
        {
            PlayingCounter[gameObject.name].Remove(gameObject);
            if (PlayingCounter[gameObject.name].Count == 0)
            {
                PlayingCounter.Remove(gameObject.name);
            }
        }
    }

    /// <summary>
    /// The argument only supplies the name. The object stopped and removed is the earliest one
    /// still counted under it, and it must carry an AudioList.
    /// </summary>
    public static void RemoveCounterFirst(GameObject gameObject)
    {
        if (PlayingCounter.ContainsKey(gameObject.name))
        {
            PlayingCounter[gameObject.name][0].GetComponent<AudioList>().Stop();
            PlayingCounter[gameObject.name].RemoveAt(0);
            if (PlayingCounter[gameObject.name].Count == 0)
            {
                PlayingCounter.Remove(gameObject.name);
            }
        }
    }

    public static int GetCounter(GameObject gameObject)
    {
        if (PlayingCounter.ContainsKey(gameObject.name))
        {
            return PlayingCounter[gameObject.name].Count;
        }
        return 0;
    }

    public static void SetMusicMute(bool mute)
    {
        // An unchanged value returns early and leaves the lists untouched. This component's own
        // music sources follow in Update through IsMusicMute.
        if (_isMusicMute == mute) return;
        _isMusicMute = mute;
        foreach (AudioList a in AudioListDict.Values)
        {
            if (a.isMusic)
            {
                a.SetMute(mute);
            }
        }
    }

    public static bool IsMusicMute
    {
        get { return _isMusicMute; }
    }

    public static void SetSoundMute(bool mute)
    {
        if (_isSoundMute == mute) return;
        _isSoundMute = mute;
        foreach (AudioList a in AudioListDict.Values)
        {
            if (!a.isMusic)
            {
                a.SetMute(mute);
            }
        }
    }

    public static bool IsSoundMute
    {
        get { return _isSoundMute; }
    }


    public static float SoundVolume
    {
        get { return _soundVolMod; }
    }


    public static void SetSoundVolume(float volume)
    {
        // Only non-music lists take this value, and no flag is set because this component's lists
        // are handled only by the music settings.
        _soundVolMod = volume;
        foreach (AudioList a in AudioListDict.Values)
        {
            if (!a.isMusic)
            {
                a.SoundMod = volume;
            }
        }
    }

    public static void SetMusicVolume(float volume)
    {
        _musicVolMod = volume;
        // The flag makes the next Update apply the volume to this component's music lists as well.
        _volumeChanged = true;
        foreach (AudioList a in AudioListDict.Values)
        {
            if (a.isMusic)
            {
                a.SoundMod = volume;
            }
        }
    }
}
