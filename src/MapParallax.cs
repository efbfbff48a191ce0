using UnityEngine;

/// <summary>
/// Moves background elements against camera motion, scaled by each element's depth relative to the
/// player.
/// </summary>
public class MapParallax : MonoBehaviour 
{
	public Transform mainCameraTransform; // Наша главная камера
	public Transform playerObjTransform; // Объект ГГ на карте
	public Transform[] parallaxElements; // Элементы, для которых нужно применить эффект
	
	public float parallaxSpeedScalarX = 1.0f; 	// Изменяет дистанцию, которую элементы "пролетают" для X
	public float parallaxSpeedScalarY = 1.0f;	// Изменяет дистанцию, которую элементы "пролетают" для Y
	
	// Задать значения для каждого элемента отдельно для сдвига по X
	public float[] parallaxCoeffs; // Для каждого элемента собственный коэффициент
	
	// Скорость интерполяции для достижения нужной позиции
	public float kinematicSpeed = 13.0f;
	
	// Храним максимально возможную дистанцию относительно ГГ
	// Нам нужно это для нормализации пересчёта коэффициента, чтобы он не зависел от дистанции между камерой и объектом.
	private float _maxDist;
	/// <summary>
	/// Holds 1 / _maxDist, so per-element scaling multiplies instead of dividing.
	/// </summary>
	private float _maxDistDiv; // Деление эмулируется за счёт умножения
	
	// Позиция камеры при запуске сцены
	private Vector3 _camStartVect;
	
	// Храним изначальную разницу между позициями каждого элемента и камерой, 
	// она нам понадобится чтобы сместить элементы в нужное место и не применять паралакс Z для них каждый раз
	private Vector3[] _startingOffsets;
	
	// Была ли инициализация проведена
	private bool _initialized;
	
	void Start()
	{
		InitializeParallax();
	}
	
	void Update() 
	{
		if(!_initialized) 
		{
			return;
		}
		
		for(int i = 0; i < parallaxElements.Length; i++) 
		{
			// Если есть объект для которого мы применяем эффекты
			if(parallaxElements[i] == null) 
			{
				continue;
			}
			
			Transform elementTransform = parallaxElements[i];
			
			// Рассчитываем дистанцию от нашего ГГ до элемента по оси Z
			float elementDist = Mathf.Abs(elementTransform.position.z - playerObjTransform.position.z);
			
			// Рассчитываем на какой метр сместилась камера по всем осям
			Vector3 camDist = mainCameraTransform.position - _camStartVect;
			
			float parallaxConstant; // Дистанция ГГ до элемента по оси Z, вся финальная ось будет в пределах от -0.5 до 1.5.
			
			// Для того, чтобы рассчитывать дистанцию для каждого элемента индивидуально, нам надо знать его позицию Z относительно мира
			// Делаем это мы относительно позиции нашего ГГ.
			if(playerObjTransform.position.z > elementTransform.position.z) 
			{
				// Elements behind the player get a factor from 1 up to 2. Example: _maxDist 10,
				// element 4 behind gives (10+4)/10 = 1.4.
				parallaxConstant = (_maxDist + elementDist) * _maxDistDiv;
			}
			else 
			{
				// Elements level with or ahead of the player get a factor from 1 down to 0.
				// Example: 4 ahead with _maxDist 10 gives 0.6.
				parallaxConstant = Mathf.Abs((_maxDist - elementDist) * _maxDistDiv);
			}

			// Overwrites the public scalar every frame, so its Inspector value has no effect;
			// parallaxCoeffs must be at least as long as parallaxElements.
			parallaxSpeedScalarX = parallaxCoeffs[i];
			
			// Only the last element uses its own coefficient on Y.
			var ySpeed = i == parallaxElements.Length - 1 ? parallaxCoeffs[i] : parallaxSpeedScalarY; 
			
			// Рассчитываем новую позицию нашего элемента
			Vector3 newElementPos = new Vector3(
				(mainCameraTransform.position.x - camDist.x * parallaxConstant) * parallaxSpeedScalarX,
				(mainCameraTransform.position.y - camDist.y * parallaxConstant) * ySpeed,
				elementTransform.position.z 
			);
			
			// Добавляем изначальную дистанцию, для корректного рассчета
			newElementPos += _startingOffsets[i];
			
			// Интерполируем на новую позицию, чтобы сделать плавное движение камры карты, движение самой камеры четкое
			float _parallaxX = Mathf.Lerp(elementTransform.position.x, newElementPos.x, Time.deltaTime * kinematicSpeed);
			// A lerp factor of deltaTime * speed eases the element toward the target; above 1 per
			// frame it overshoots.
			float _parallaxY = Mathf.Lerp(elementTransform.position.y, newElementPos.y, Time.deltaTime * kinematicSpeed);
			
			// Применяем новые координаты
			elementTransform.position = new Vector3(_parallaxX, _parallaxY, newElementPos.z);
		}
	}
	
	public void InitializeParallax() 
	{
		EstablishMaxDistance();
		EstablishStartingPositionOffsets();
		// The start reference is the camera's real start position.
		_camStartVect = mainCameraTransform.position;
		_initialized = true;
	}
	
	/// <summary>
	/// Uses the farthest element in Z; if every element is null or shares the player's depth, the
	/// reciprocal becomes infinite.
	/// </summary>
	void EstablishMaxDistance() 
	{
		float tempDistance = float.MinValue;
		
		for(int i = 0; i < parallaxElements.Length; i++) 
		{
			Transform targetParallaxElement = parallaxElements[i];
			
			if(targetParallaxElement != null) 
			{
				float distance = Mathf.Abs(targetParallaxElement.position.z - playerObjTransform.position.z);
				
				if(distance > tempDistance) 
				{
					tempDistance = distance;
				}
			}
		}
		
		_maxDist = tempDistance;
		_maxDistDiv = 1f / _maxDist;
	}
	
	void EstablishStartingPositionOffsets() 
	{
		_startingOffsets = new Vector3[parallaxElements.Length];
		
		for(int i = 0; i < parallaxElements.Length; i++) 
		{
			if(parallaxElements[i] != null) 
			{
				_startingOffsets[i] = parallaxElements[i].position - mainCameraTransform.position;
				// Z is zeroed so elements keep their own depth.
				_startingOffsets[i].z = 0f;
			}
		}
	}
}
