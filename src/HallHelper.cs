/*
 * Hides the renderers of a maze piece once it is out of a wide window around the camera view and
 * far from both camera and player, and shows them again once it is back in that window.
 * SetMeshVisible acts only when visibility really changes. On hide it saves each renderer's
 * enabled flag, and on show it restores that flag.
 */
using UnityEngine;

public class HallHelper : MonoBehaviour 
{
	private Renderer[] renderers;
	private bool[] renderSaveState; 	// Renderers changed state before disable 
	private bool[] needToHide;
    private bool isMeshVisible;
    private Camera cam;
    private GameObject player;
    private float Size;
	
	void Start () 
	{
		this.cam = CameraController.Get.camera;
		isMeshVisible = true;
		renderers = GetComponentsInChildren<Renderer>();
		
		if(renderers != null) 
		{
			renderSaveState = new bool[renderers.Length];
			
			needToHide = new bool[renderers.Length];
		}
		
		for(int i = 0; i < renderers.Length; i++) 
		{
			// Renderers with a force field material are never switched off here.
			if(renderers[i].sharedMaterial.name.Contains("force_fields")) 
			{
				needToHide[i] = false;
			}
			
			else 
			{
				needToHide[i] = true;
			}
		}
		
		MazeElementTracker element = GetComponent<MazeElementTracker>();
		
		if(element != null) 
		{
			// Size is a squared distance, so it can be compared with SqrMagnitude directly. For
			// example, an ElementSize of 2 gives 16 and then 256, and results below 100 (a 10 unit
			// radius) are raised to 100.
			Size = element.MElement.ElementSize;
			Size *= 8;
			Size *= Size;
			Size = Mathf.Max(Size, 100);//Min size
		} 
		
		else 
		{
			Size = 400;
		}
	}
	
	void OnPoolActivate() 
	{
		this.SetMeshVisible(true);
	}
	
	void LateUpdate() 
	{
		if(cam == null) 
		{
			return;
		}
		
		if(player == null) 
		{
			player = PlayerMotor.Get;

			if(player == null)
			{
				return;
			}
		}
		
		// Исправил момент с появлением локаций в поле зрения игрока. Сейчас они появляются более корректно при увеличении поля зрения камеры
		Vector3 dir = cam.WorldToViewportPoint(transform.position);

		// These bounds are wider than the visible viewport range of 0 to 1, so pieces just off
		// screen, or slightly behind the camera, still count as in view.
		if(dir.z > -1.2f && dir.x >= -1.2f && dir.x <= 1.2f && dir.y >= -1f && dir.y <= 1.5f) 
		{
			this.SetMeshVisible(true);
		}
		
		else if(this.isMeshVisible && (Vector3.SqrMagnitude(cam.transform.position - transform.position) > Size) && (Vector3.SqrMagnitude(player.transform.position - transform.position) > (Size * 1.5f))) 
		{
			this.SetMeshVisible(false);
		}
	}
	
	void SetMeshVisible(bool iValue) 
	{
		if(iValue == this.isMeshVisible) 
		{
			return;
		}
		
		this.isMeshVisible = iValue;

		if(renderers != null) 
    	{
			for(int i = 0; i < renderers.Length; i++) 
        	{
				if(needToHide[i] && renderers[i] != null) 
            	{
					if(iValue) 
                	{
            			renderers[i].enabled = renderSaveState[i];
                	} 					
					else 
                	{  
                   		// Saving the flag lets a renderer that was already disabled stay disabled
                   		// when the piece is shown again.
                   		renderSaveState[i] = renderers[i].enabled;
						renderers[i].enabled = false;
					}            
				}
        	}
		}
	}
}
