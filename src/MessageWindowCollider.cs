/*
 * Waits for a tap-button event whose data matches this object. On a match it restores the time
 * scale to 1, starts the location named by the maze object's nextLevel when that is set, and
 * removes its listener. The maze object comes from the tracker when the object activates.
 */
using System.Collections;
using evbenia;
using player;
using UnityEngine;

public class MessageWindowCollider : CommonCollider
{
    public bool FireOnStart;

    private MazeObj _mazeObj;

	private void Start () {
    }

    protected override void Enter()
    {
        base.Enter();
    }

    private IEnumerator showWindow()
    {       
        yield return null;
		yield return null;
		yield return null;
    }

    private IEnumerator pause()
    {
        yield return false;
        Time.timeScale = 0;
    }

    private void OnMouseUpTapButton(EngineEvent eventType, EventData eventParams)
    {
        switch (eventType)
        {
            case EngineEvent.PLAYER_TAP_BUTTON:
			// Only taps whose data equals this component's ToString() are handled.
			if ((string)eventParams.Data == this.ToString()) {
				Time.timeScale = 1;
				
                if (_mazeObj.nextLevel != null && _mazeObj.nextLevel != string.Empty)
                    player.PlayerLocation.instance.StartLocation(int.Parse(_mazeObj.nextLevel), 0);
				// The listener is removed only after a matching tap, so other taps leave it
				// registered.
				EventManager.Get.RemoveListener(EngineEvent.PLAYER_TAP_BUTTON, this.OnMouseUpTapButton);
			}			
            break;
        }
    }

    private void OnObjectActivate()
    {
        _mazeObj = GetComponent<MazeObjTracker>().MObj;
    }
}
