/*
 * Draws a one-line debug overlay. Update counts frames and unscaled elapsed time while the game
 * isn't paused. A coroutine started in Start runs every half second: it turns those counts into an
 * FPS value, builds the text from the level, score, quest, location and optional sections, and
 * resets the counters. The static flags switch the optional sections on or off, and Fps publishes
 * the latest value.
 */
using System.Collections;
using player;

public class RunDebugInfo : UnityEngine.MonoBehaviour
{
    public static bool ShowQuestId = false;
    public static bool ShowLevelPartInfo = true;
    public static bool ShowRunSpeed = false;

    public UILabel debugInfoLabel;

    public static int Fps = 0;
    private string debugInfo = string.Empty;
    private MazeGenerator mazeGenerator;
    private float frequency = 0.5f;
    private UnityEngine.GameObject playerGameObj;
    private PlayerMotor playerMotor;
    private float time;
    private int frames;
    private string questID;
    private string locationID;

    public bool isVisible
    {
        get { return debugInfoLabel.gameObject.activeSelf; }
    }

	public void SetVisible(bool visible)
	{
		RSNGUITools.SetActive(debugInfoLabel.gameObject, visible);
	}
	
    void Start()
    {
        StartCoroutine(UpdateDebugInfo());
        // Quest and location ids are read only once here, so the overlay keeps showing the values
        // from when it started.
        questID = player.PlayerLevelInfo.Get.CurrentQuestId.ToString();
        locationID = player.PlayerLevelInfo.Get.CurrentLocationId.ToString();
    }

    void Update()
    {
        if (UnityEngine.Time.timeScale > 0)
        {
            // Dividing by timeScale recovers real time: at timeScale 0.5, a deltaTime of 0.01
            // counts as 0.02.
            time += UnityEngine.Time.deltaTime / UnityEngine.Time.timeScale;
            frames++;
        }
    }

    IEnumerator UpdateDebugInfo()
    {
        while (true)
        {
            // Example: 30 frames counted over 0.5 seconds gives 60.
            int fps = UnityEngine.Mathf.RoundToInt(frames / time);
            Fps = fps;
            time = 0;
            frames = 0;

            string levelPartIds = string.Empty;
            if (ShowLevelPartInfo && InitMaze.PartIdArrayStrings != null)
            {
                for (int i = 0; i < InitMaze.PartIdArrayStrings.Length; ++i)
                {
                    if (InitMaze.PartIdArrayStrings[i] != null)
                    {
                        levelPartIds += InitMaze.PartIdArrayStrings[i];
                        // A separator is added only when the next entry exists and is non-null, so
                        // parts 12 and 7 give " P: 12, 7".
                        if (i < InitMaze.PartIdArrayStrings.Length - 1 && InitMaze.PartIdArrayStrings[i + 1] != null)
                            levelPartIds += ", ";
                    }
                }

                levelPartIds = " P: " + levelPartIds;
            }

            // The generator is fetched from GameManager on first use and then cached.
            if (mazeGenerator == null)
            {
                mazeGenerator = GameManager.Get.GetComponent<MazeGenerator>();
            }

            debugInfo =
                string.Format(
                    "FPS: {0} L: {1}{2}{3}{4} TS:{5}  Quest:{6},{7}",
                    fps, mazeGenerator.GetLastLevelId, GetCurrentQuestInfo(), GetCurrentRunSpeed(), levelPartIds, 
                    LevelState.Get.TotalScore,
                    questID,
                    locationID
                    );
            debugInfoLabel.text = debugInfo;
            yield return new UnityEngine.WaitForSeconds(frequency);
        }
    }

    private string GetCurrentQuestInfo()
    {
        if (!ShowQuestId)
            return string.Empty;

        return string.Format(" Quest: {0}", MissionsManager.instance.GetCurrentQuestId());
    }

    private string GetCurrentRunSpeed()
    {
        if (!ShowRunSpeed)
            return string.Empty;

        // The motor is looked up once and cached; the speed section stays empty while no player
        // exists.
        if (playerMotor == null)
        {
            var player = PlayerMotor.Get;
            if(player != null)
            {
                playerMotor = player.GetComponent<PlayerMotor>();
            }
        }

        if (playerMotor == null)
            return string.Empty;

        return string.Format(" Speed: {0:0.00}", UnityEngine.Mathf.Abs(playerMotor.currentSpeed));
    }
}
