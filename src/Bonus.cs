/*
 * A collectible pickup is taken either on trigger contact with the "Player"-tagged object or when
 * the player in eagle form hovers almost straight above it. Collecting adds ScoreCost, plays the
 * pickup sound, applies the subclass's effect through Enter, hides the renderers and returns the
 * parent object to the pool six seconds later. Separately, Update adds ScoreCost once to the
 * level's total score when the player first comes close. OnPoolActivate clears both flags so a
 * pooled instance can be collected again.
 */
using UnityEngine;
using System.Collections;

public abstract class Bonus : MonoBehaviour{

    protected evbenia.EventData _eventData = new evbenia.EventData();
    /// <summary>
    /// Maximum vertical gap, in world units, at which an eagle above the pickup still collects it.
    /// </summary>
    const int MaxScanHeightForEagle = 6;

    public float Cooldown;
    public int ScoreCost;
    protected EffectsManager eManager;
    protected GameObject player;
    PlayerMotor _playerMotor;
    protected  MazeObjTracker MObjTracker;
    public string SoundBonusGet;    

    AudioPointer audioPointer;    
    /// <summary>
    /// Taken from the parent and all its children in Awake, so hiding covers the whole prefab and
    /// not just this object.
    /// </summary>
    Renderer[] renderers;

    bool isScoreAddToTotal = false;
    /// <summary>
    /// Guards against double collection, because both the trigger and the eagle check lead to
    /// AffectPlayer.
    /// </summary>
    bool isTriggered = false;

	protected abstract void Enter(PlayerBuffsContainer playerModifiersContainer);

	void Awake()
	{
        eManager = EffectsManager.Get;
        player = PlayerMotor.Get;
        if (player != null)
        {
            _playerMotor = player.GetComponent<PlayerMotor>();
        }
        renderers = transform.parent.GetComponentsInChildren<Renderer>();
	}

    void PlaySound()
    {
        if(audioPointer == null)
        {
            audioPointer = GetComponent<AudioPointer>();
        }

        if (audioPointer != null && SoundBonusGet != null && SoundBonusGet.Length > 0)
        {
            audioPointer.Play(SoundBonusGet);
        }
    }

    void AffectPlayer()
    {
        // Set first so that a trigger or eagle check later in the same frame cannot collect again.
        isTriggered = true;

        global::player.PlayerLevelInfo.Get.AddScoreBySource(ScoreCost, global::player.PlayerLevelInfo.ScoreSource.BONUS);

        PlaySound();

        this.Enter(PlayerBuffsContainer.get);

        if (MObjTracker != null)
        {
            MObjTracker.MObj.isReInitOnThisLevel = false;
            MObjTracker.MObj.go = null;
        }

        SetRenderers(false);
        
        // Renderers stay off while the coroutine waits, so the pickup looks gone at once even
        // though the object stays active.
        StartCoroutine(HidePrefab());
    }

    void OnTriggerEnter(Collider collider)
    {        
		if (!isTriggered && collider.gameObject.tag == "Player")
        {
            AffectPlayer();
        }
	}

    void SetRenderers(bool value)
    {
        for (int i = 0; i < renderers.Length; i++)
        {
            if (renderers[i] != null)
            {
                renderers[i].enabled = value;
            }
        }
    }

    protected IEnumerator HidePrefab()
    {
        yield return new WaitForSeconds(6);

        // Renderers are turned back on before pooling so a reused instance starts visible.
        SetRenderers(true);

        LevelResourcePool.HideItemPrefab(
                 this.gameObject.transform.parent.gameObject);
    }

	void Update()
	{
        // The tracker may sit on this object or on its parent, so both are tried.
        if (MObjTracker == null)
        {
            MObjTracker = GetComponent<MazeObjTracker>();
            if (MObjTracker == null) { MObjTracker = this.transform.parent.gameObject.GetComponent<MazeObjTracker>(); }
        }

        if (this.player == null)
        {
            this.player = PlayerMotor.Get;
            if (this.player != null)
            {
                _playerMotor = this.player.GetComponent<PlayerMotor>();
            }
        }

        if (!isScoreAddToTotal && 
            PlayerMotor.Get != null && 
            ScoreCost > 0)
        {
            // Horizontal Manhattan distance: dx 3 and dz 2 give 5, which is compared with
            // RADIUS_TOTAL_SCORE.
            float xDif = Mathf.Abs(transform.position.x - PlayerMotor.Get.transform.position.x);
            float zDif = Mathf.Abs(transform.position.z - PlayerMotor.Get.transform.position.z);

            if (xDif + zDif <= global::player.LevelState.RADIUS_TOTAL_SCORE)
            {
                isScoreAddToTotal = true;
                global::player.PlayerLevelInfo.Get.AddTotalScoreBySource(ScoreCost, global::player.PlayerLevelInfo.ScoreSource.BONUS);
                global::player.LevelState.Get.TotalScore += ScoreCost;
            }
        }

        CheckApplyUpperBonusForEagle();
    }

    void CheckApplyUpperBonusForEagle()
    {
        if (_playerMotor == null || isTriggered) { return; }
        if (_playerMotor.ModelView != PlayerMotor.ModelViewType.Eagle) { return; }

        float xDif = Mathf.Abs(transform.position.x - this.player.transform.position.x);
        float zDif = Mathf.Abs(transform.position.z - this.player.transform.position.z);
        float yDif = Mathf.Abs(transform.position.y - this.player.transform.position.y);
        // For example, dx 0.2, dz 0.2 and dy 5 collect the pickup, while dx 0.4 and dz 0.2 do not.
        if (xDif + zDif <= 0.5f && yDif <= MaxScanHeightForEagle)
        {
            AffectPlayer();
        }
    }

	void OnPoolActivate()
	{
        SetRenderers(true);
        isTriggered = false;
        isScoreAddToTotal = false;	
	}
}
