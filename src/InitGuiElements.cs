/*
 * Instantiates every prefab in listGuiElementsNeedInit as an inactive child of this object, one
 * per frame, counting loadedeGuiElementsCount up towards totalGuiElementsCount so other code can
 * poll progress; totalGuiElementsCount reads -1 until Start has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class InitGuiElements : MonoBehaviour
{
    public static int loadedeGuiElementsCount = 0;
    public static int totalGuiElementsCount = -1;

	public List<GameObject> listGuiElementsNeedInit;

    IEnumerator Start()
    {
        loadedeGuiElementsCount = 0;
        totalGuiElementsCount = listGuiElementsNeedInit.Count;
        
        if (totalGuiElementsCount == 0)
        {
            yield return true;
        }

        yield return null;

        for (int i = 0; i < listGuiElementsNeedInit.Count; i++)        
		{
            GameObject guiElement = NGUITools.AddChild(gameObject, listGuiElementsNeedInit[i]);
            if (guiElement != null)
            {
                RSNGUITools.SetActive(guiElement, false);
            }

            loadedeGuiElementsCount++;

            yield return null;
        }
    }
}
