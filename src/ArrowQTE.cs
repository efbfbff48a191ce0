/*
 * Wraps one pooled arrow prompt as a BaseQTE. The constructor spawns the arrow, points it and
 * gives it a time limit. Update then polls the arrow behaviour's static flags to set Done and
 * Result.
 */
using System;
using UnityEngine;
using System.Globalization;

public class ArrowQTE : BaseQTE
{
	private GameObject Arrow;
	private static string _id;
	private float ProcessTime;
	
	private bool isLastComplete = false;
	
	public ArrowQTE(float iProcessTime, float iDirection) 
	{
		ProcessTime = iProcessTime;
		
		if (String.IsNullOrEmpty(_id))
		{
			_id = PrefabStorage.Get.GetPrefabByName("ArrowQTE").Id.ToString(CultureInfo.InvariantCulture);
		}
			
		Arrow = LevelResourcePool.GetItemPrefabByType(_id);
		
		Arrow.GetComponent<ArrowQTEBehaviour>().ProcessTime = ProcessTime;
		Arrow.transform.eulerAngles = new Vector3(0, 0, iDirection);
		Arrow.SetActive(true);
		
		LevelResourcePool.ActivateMessage(Arrow);
	}
	
	public override void Close()
	{
		LevelResourcePool.HideItemPrefab(Arrow);
	}
	
	public override void Update(float deltaTime)
	{
		base.Update(deltaTime / Time.timeScale);
		
		// Acts only on the frame IsComplete turns true, so Result, the time scale and the caption
		// are applied once even while the flag stays set.
		if (!isLastComplete && ArrowQTEBehaviour.IsComplete)
		{
			Done = true;
			Time.timeScale = 1.0f;
			Result = ArrowQTEBehaviour.IsOk;
			
			DisplayCaption();
		}
		
		isLastComplete = ArrowQTEBehaviour.IsComplete;
	}
}
