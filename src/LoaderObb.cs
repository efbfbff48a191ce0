/*
 * Singleton that gets the Android main expansion file ready and loads it as an asset bundle.
 * LoadScene checks the platform and the expansion path, deletes stale files, asks
 * GooglePlayDownloader to fetch when needed, then runs LoadObb on Preloader's coroutine runner.
 * LoadObb polls for the file, loads it and reports through progress, isLoadOk and isLoadFailed.
 * Callers wait for isLoadOk, then check isLoadFailed to decide whether to call LoadScene again.
 */
using System;
using System.Collections;
using System.IO;
using evbenia.plugins;
using UnityEngine;

public class LoaderObb
{
    private static LoaderObb _instance;

    private string extPath;

    private bool downloadStarted;

    private LoaderObb()
    {
    }

    public static LoaderObb Get
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LoaderObb();
            }

            return _instance;
        }
    }

    public float progress { get; set; }
    public bool isLoadOk { get; private set; }
    public bool isLoadFailed { get; private set; }

    public bool isAndroid
    {
        get
        {
            return Application.platform == RuntimePlatform.Android && GooglePlayDownloader.RunningOnAndroid();
        }
    }

    public STATUS_OBB LoadScene()
    {
        if (!isAndroid)
        {
            return STATUS_OBB.NOT_ANDROID_PLATFORM;
        }

        isLoadOk = false;

        downloadStarted = false;

        extPath = GooglePlayDownloader.GetExpansionFilePath();

        Debug.Log("LoaderObb. expPath = " + extPath);

        if (String.IsNullOrEmpty(extPath))
        {
            Debug.LogWarning("External storage not found!!!! obb loading impossiburu!");
            return STATUS_OBB.NOT_EXTERNAL_STORAGE;
        }

		CleanOBBDir();

        string mainPath = GooglePlayDownloader.GetMainOBBPath(extPath);

        Debug.Log("LoaderObb. mainPath = " + mainPath);

        // isLoadFailed still holds the previous attempt's result here, so a failed load forces a
        // fresh fetch even when the file exists; the flag is cleared only afterwards.
        if (String.IsNullOrEmpty(mainPath) || isLoadFailed)
        {
            GooglePlayDownloader.FetchOBB();
        }

        isLoadFailed = false;

        // Needs Preloader.Get to be set, since the coroutine runs on that MonoBehaviour.
        Preloader.Get.StartCoroutine(LoadObb());

        return STATUS_OBB.START_SCENE_LOADING;
    }

	private IEnumerator LoadObb()
	{

        Debug.Log("Start obb file!");

		string mainPath = string.Empty;
		do
		{
			yield return new WaitForSeconds(0.5f);
			mainPath = GooglePlayDownloader.GetMainOBBPath(extPath);
		} 
		while (String.IsNullOrEmpty(mainPath));

		Debug.Log("Obb main path = " + mainPath);

		if (!downloadStarted)
		{
			downloadStarted = true;

			string uri = "file://" + mainPath;

			WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
			while (!www.isDone)
			{
				progress = www.progress;
				yield return null;
			}
			if (!String.IsNullOrEmpty(www.error))
			{
				Debug.LogError("Loading obb error! error: " + www.error);
				isLoadFailed = true;
				// isLoadOk is set on error too so waiting loops stop; isLoadFailed tells the two
				// outcomes apart.
				isLoadOk = true;
				yield break;
			}

            if (www.assetBundle == null)
            {
                Debug.LogError("Asset bundle is null! Try re-fetch");
            }
            		
			isLoadOk = true;
		}
	}

	private void CleanOBBDir()
	{
		if (!Directory.Exists(extPath))
		{
			return;
		}
		
        // Keeps only files whose name minus its last extension matches, e.g. vercode 12 and
        // package p keep main.12.p.obb and delete everything else in the folder.
        string fileMask = string.Format("main.{0}.{1}", evbenia.plugins.DeviceInfo.Get.vercode, evbenia.plugins.DeviceInfo.Get.packageName);

        String[] files = Directory.GetFiles(extPath);
        for (int i = 0; i < files.Length; i++)
        {
            if (Path.GetFileNameWithoutExtension(files[i]).Equals(fileMask))
            {
                continue;
            }
            File.Delete(files[i]);
        }
	}

}
