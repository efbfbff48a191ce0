/*
 * While the player is invulnerable, shows one of two listened objects on this enemy and hides them
 * once invulnerability ends. The lower or upper object is chosen by the height of the next maze
 * element ahead. Player parts and the material colour are fetched once the player exists. Near the
 * end of the buff, the alpha pulses. OnPoolActivate resets the state for reuse.
 */
using UnityEngine;

public class ObjectListener : MonoBehaviour
{
	public GameObject ListenedObject;
	public GameObject ListenedObjectUp;
		
	private GameObject _player;
	private PlayerMotor _plMotor;
	private PlayerBuffsContainer _playerBuffs;
	
	private Material _objectMaterial;
	private float _stopTime = 4f;
	private Color _materialColor;
	
	private float _effectTime = 0f;
	private bool _effectIsRunning = false;
	
	private MazeElementTracker _mazeElementTracker;
	
	private bool isLowerMode = false;
	
	private bool _isRecalced = false;
	void Update()
	{	 
		if(_player == null)
		{
			_player = PlayerMotor.Get;
			if(_player == null)
			{
				return;
			}
			
			_plMotor = _player.GetComponent<PlayerMotor>();
			_playerBuffs = _player.GetComponent<PlayerBuffsContainer>();	
			
			// renderer.material gives an instance owned by this renderer. The pulse always uses
			// ListenedObject's material, even while the upper object is shown.
			_objectMaterial = ListenedObject.renderer.material;
			
			if (_objectMaterial != null)
			{
				_materialColor = _objectMaterial.GetColor("_Color");
			}
			
			GameManager gm = GameManager.Get;
			if (gm != null)
			{
				_stopTime = gm.InvulnerabilityFadeTime;
			}
		}
		
			if (_plMotor.invulnerability)
			{
				if (!_isRecalced)
				{
					 // Squared distance below 400 means within 20 units. Height is worked out once
					 // per pool activation, when the player first comes this close.
					 if (Vector3.SqrMagnitude(_plMotor.transform.position - transform.position)<400)
					{
						_isRecalced = true;
						RecalcHeight();
					}
				}
			
				if (_isRecalced)
				{
					if (isLowerMode || ListenedObjectUp == null)
					{
						if (!ListenedObject.activeInHierarchy)
						{
							ListenedObject.SetActive(true);	
						}
					}
					else
					{
						if (!ListenedObjectUp.activeInHierarchy)
						{
							ListenedObjectUp.SetActive(true);
						}
					}
				}
				UpdateMaterial();
			}
			else if (!_plMotor.invulnerability)
			{
				// If both objects are active, ListenedObject is hidden this frame and the upper
				// one on the next.
				if (ListenedObject.activeSelf || ListenedObjectUp != null && ListenedObjectUp.activeSelf)
				{
					ResetMaterial();
					
					if (ListenedObject.activeSelf)	
					{
						ListenedObject.SetActive(false);
					}
					else
					{
						ListenedObjectUp.SetActive(false);
					}
				}
			}
	}
	
	private void RecalcHeight()
	{
		_mazeElementTracker = GetComponent<MazeElementTracker>();
			
		MazeElement enemyElement = null;
		
		if(_mazeElementTracker != null)
		{
			enemyElement = _mazeElementTracker.MElement;
		}
		
		if (enemyElement == null)
		{
			isLowerMode = true;
			return;
		}				
		
		// A rounded yaw of 0, 90, 180 or 270 picks a 4-unit step along one axis, e.g. 180 steps +4
		// on x. Any other yaw keeps +4 on z.
		int Angle = Mathf.RoundToInt(transform.eulerAngles.y) % 360;
		Vector3 Direction = new Vector3 (0, 0, 4);				
		
		switch(Angle)
		{
		case 0:
			Direction = new Vector3 (-4, 0, 0);
			break;
		case 90:
			Direction = new Vector3 (0, 0, 4);
			break;
		case 180:
			Direction = new Vector3 (4, 0, 0);
			break;
		case 270:
			Direction = new Vector3 (0, 0, -4);
			break;
		}		
		
		MazeElement byeElement = null;
					
			// Walks up to 19 steps ahead. At each step it looks for a maze element at the same
			// level or exactly 2 units above or below, skipping this one and those with a
			// ClimbUpFromFireHall child. The first hit ends both loops.
			for (int i = 1; i < 20; i++)
			{
				Vector3 tempVector = enemyElement.Position + Direction * i;
				Vector3 tempVectorUp = tempVector + new Vector3 (0, 2, 0);
				Vector3 tempVectorDown = tempVector + new Vector3 (0, -2, 0);
				
				for (int j = 0; j < enemyElement.GenMaze.MazeInitElements.Count; j++)
				{
					MazeElement element = enemyElement.GenMaze.MazeInitElements[j];
					if (element == enemyElement || element.go.GetComponentInChildren<ClimbUpFromFireHall>() != null)
					{
						continue;
					}
					
					if (element.Position == (enemyElement.Position + Direction * i)
				    || element.Position == (tempVectorUp)
				    || element.Position == (tempVectorDown))
					{
						if (element.Position == (tempVectorUp))
						{
							element.Position = new Vector3(element.Position.x, tempVectorUp.y, element.Position.z);
						}
						else if (element.Position == (tempVectorDown))
						{
							element.Position = new Vector3(element.Position.x, tempVectorDown.y, element.Position.z);
						}
						
						byeElement = element;

						break;
					}
				}
				
				if (byeElement != null)
				{
					break;
				}
			}
		
		// Lower mode applies unless an element ahead was found higher than this one; e.g. a hit 2
		// units up picks the upper object.
		isLowerMode = byeElement == null || byeElement.Position.y <= enemyElement.Position.y;
	}
	
	void OnPoolActivate()
	{	
		// Makes RecalcHeight run again after reuse, since the pooled object may now sit elsewhere.
		_isRecalced = false;
		
		ListenedObject.SetActive(false);
		if (ListenedObjectUp != null)
		{
			ListenedObjectUp.SetActive(false);
		}
	}
	
	private void UpdateMaterial()
	{
		float curTime = _playerBuffs.GetTimeToEndBuffByType(typeof(Invulnerability));
		// There is no pulse while more than _stopTime of the buff remains; with 4 s, it starts at
		// 4 s left.
		if (curTime > _stopTime)
		{
			if (_effectIsRunning)
			{
				ResetMaterial();
			}
			return;
		}
		
		_effectIsRunning = true;
		_effectTime += Time.deltaTime*2f;
		// _effectTime grows by 2 per second, so |cos(πt)| fades out and back in every half second.
		float alphaVal = Mathf.Abs(Mathf.Cos(_effectTime*Mathf.PI));
		_materialColor.a = alphaVal;
		_objectMaterial.SetColor("_Color", _materialColor);
	}
	
	private void ResetMaterial()
	{
		_effectTime = 0f;
		_materialColor.a = 1f;
		_objectMaterial.SetColor("_Color", _materialColor);
		_effectIsRunning = false;
	}
}
