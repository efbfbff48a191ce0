/*
 * Points a referencing UIAtlas at a resolution-specific atlas prefab loaded from Resources. The
 * part of the atlas name before '@' is the base name and the part after it is hashString. The load
 * path is built from hashString, the device resolution type and the base name. For example,
 * "Main@abc" at resolution "hd" loads "Atlases/abc/hd/Main@abc-hd".
 */
using UnityEngine;
using evbenia.plugins;


public class AtlasRefresher : MonoBehaviour {


    public static void FixAtlas(UIAtlas refAtlas)
    {
        // The name must contain '@', otherwise splitted[1] is out of range.
        string[] splitted=refAtlas.name.Split('@');
        string atlasName = splitted[0];
		string hashString = splitted[1];
		// Loaded prefabs are named "name@hash-resolution", so a '-' here marks an atlas that is
		// itself a loaded one, which is skipped.
		if (hashString.Contains("-")) 
        {
            Debug.LogWarning("unable fix not reference atlas: "+refAtlas.name);
            return;
        }

        // An atlas that already has a replacement is left unchanged.
        if (refAtlas.replacement == null)
        {
            var resolution = DeviceInfo.Get.resolutionTypeStr;
            string path = string.Format("Atlases/{0}/{1}/{2}@{0}-{1}",hashString,resolution,atlasName);

             GameObject prefabAtlas = Resources.Load(path,typeof(GameObject)) as GameObject;
             if (prefabAtlas != null)
             {
                 refAtlas.replacement = prefabAtlas.GetComponent<UIAtlas>();
                 Debug.Log(string.Format("fixed atlas {0} to path {1}",atlasName,path));
             }
             else
             {
                 Debug.Log(string.Format("atlas prefab for {0} isnt't found by path {1}",atlasName,path));
             }
        }
    }

}
