/*
 * Returns this object to LevelResourcePool one frame after SetText is called, through a coroutine
 * that yields once.
 */
using UnityEngine;
using System.Collections;

public class ScoreObj : MonoBehaviour 
{
	public string Txt;
	
	private void Init()
	{

	}
	
	public void SetText(string txt, Color txtColor)
	{
		StartCoroutine(ShowScoreAndHideItem(txt, txtColor));
	}
	
	private IEnumerator ShowScoreAndHideItem(string txt, Color txtColor)
	{
		yield return null;
		LevelResourcePool.HideItemPrefab(gameObject);
	}
}
