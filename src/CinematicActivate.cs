using UnityEngine;

/// <summary>
/// Trigger zone that starts the CinematicManager on this object, or else on its parent, when the
/// "Player" enters.
/// </summary>
public class CinematicActivate : MonoBehaviour 
{
    /// <summary>
    /// When true, isTriggered is never cleared on exit, so the cutscene plays once until the object
    /// is reactivated from the pool.
    /// </summary>
    public bool isOneTimeStart = true;

    private CinematicManager cinematicManager;

    private bool isTriggered;
	
    private void Start()
	{
        // присоедим менеджер катсцен
        cinematicManager = gameObject.GetComponent<CinematicManager>();

        // если менеджера катсцен нет на данном объекте, смотрим есть ли он у родителя
        if(cinematicManager == null)
            cinematicManager = transform.parent.gameObject.GetComponent<CinematicManager>();		
	}

    private void OnTriggerEnter(Collider collider)
    {
        // если вошедший на триггер игрок и триггер не был активирован ранее
        if (collider.gameObject.tag == "Player" && !isTriggered)
        {
            // запускаем катсценку на проигрывание
            cinematicManager.StartCinematic(false);
            // ставим флаг активности, чтобы одноразовая катсценка не стартанула снова
            isTriggered = true;
        }
    }

    void OnTriggerExit(Collider collider)
    {
        //	если вышедший с триггера игрок входил ранее и катсцена была запущена и это не одноразовые катсцены для определённых квестов 
        if (collider.gameObject.tag == "Player" && isTriggered && !isOneTimeStart)
        {
            // выставляем флаг активности чтобы после следующего входа на этот триггер
            // катсцена начала проигрываться
            isTriggered = false;
        }
    }

    // функции пула
    void OnPoolActivate()
    {
        // Resetting on both pool events lets a reused trigger start its cutscene again.
        isTriggered = false;
    }

    void OnPoolDeactivate()
    {
        isTriggered = false;
    }
}
