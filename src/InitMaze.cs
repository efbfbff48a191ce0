/*
 * Checks each frame how far the player is from this object and, once the player has passed its
 * nearest point inside a small radius, rebuilds the maze around the matching maze element. Recalc
 * updates the player's side view, the audio setting, the camera skybox and level setting, key hint
 * paths and the octree before calling SetupMaze. A second check plays random up and down
 * animations as the player approaches and then leaves. Start, or OnPoolActivate for pooled
 * instances, must set the player references before Update's checks can run. The static fields are
 * shared by all instances.
 */
using player;
using UnityEngine;

public class InitMaze : MonoBehaviour
{
    private MazeGenerator _mazeGenerator;
    public MazeElement mazeElement;
    private PlayerBuffsContainer _playerBuffs;
    private Arrow _arrow;
    private CameraController _cameraController;

    private bool needRecalc = false;
    private Collider colliderEnter;
    /// <summary>
    /// Distances here are XZ Manhattan distances to the player (|dx| + |dz|), and the previous
    /// frame's value is kept to tell approaching from leaving.
    /// </summary>
    private float playerDist = 0;
    private float lastPlayerDist = 0;
    /// <summary>
    /// needCalcDist arms the rebuild check. Recalc clears it, and it is set again only once the
    /// player is at least GetRadius() away, so each pass through the cell triggers one rebuild.
    /// </summary>
    private bool needCalcDist = false;

    public int InitRadius = 10;
    public int InitForward = 10;
    public int InitBackward = 10;
    public int InitLeft = 10;
    public int InitRight = 10;

    public GameObject GOAnimationObject;
    private Animation _animation;
    public string[] AnimationsUpMove;
    public string[] AnimationsDownMove;
    public float DistanceForUpMove = 5;
    public float DistanceForDownMove = 3;

    private float animDist = 0;
    private float animLastDist = 0;
    private float animDelta = 0;
    /// <summary>
    /// True after the up animation has played and until the down animation plays, so each plays
    /// once per approach and departure.
    /// </summary>
    private bool animStateUp = false;

    private PlayerMotor pMotor;

    /// <summary>
    /// Static, and set by whichever instance last ran Recalc.
    /// </summary>
    public static InitMaze LastInitMaze;
    /// <summary>
    /// Recalc overwrites the last entry with the current part Id. A null or empty array is left
    /// alone.
    /// </summary>
    public static string[] PartIdArrayStrings;

    private void Start ()
    {
        _cameraController = CameraController.Get;
        _arrow = CameraController.Get.arrow;

        _playerBuffs = PlayerMotor.Get.GetComponent<PlayerBuffsContainer>();

        pMotor = _playerBuffs.GetComponent<PlayerMotor>();

        _mazeGenerator = GameManager.Get.GetComponent<MazeGenerator>();

        // Without a generator the method stops here, which leaves distance tracking disarmed and
        // the collider and rigidbody in place.
        if (_mazeGenerator == null)
            return;

        needCalcDist = true;
        playerDist = Mathf.Abs(transform.position.x - _playerBuffs.transform.position.x) + Mathf.Abs(transform.position.z - _playerBuffs.transform.position.z);
        lastPlayerDist = playerDist;

        // The collider and rigidbody are removed, so the player's arrival is tracked by the
        // distance checks in Update.
        BoxCollider boxCollider = base.GetComponent<BoxCollider>();
        if (boxCollider != null)
        {
            boxCollider.size = new Vector3(3.5f, boxCollider.size.y, boxCollider.size.z);
            Destroy(boxCollider);
        }

        Rigidbody rigidbody = base.GetComponent<Rigidbody>();

        if (rigidbody != null)
            Destroy(rigidbody);

        if (GOAnimationObject != null)
        {
            _animation = GOAnimationObject.GetComponent<Animation>();
        }

        if (_animation != null)
        {
            _animation.wrapMode = WrapMode.Once;
            animDist = Mathf.Abs(transform.position.x - _playerBuffs.transform.position.x) + Mathf.Abs(transform.position.z - _playerBuffs.transform.position.z);
            animLastDist = animDist;
            animDelta = 0;
            animStateUp = false;
        }
	}

    /// <summary>
    /// Returns 4, or 6 while rage is active or the player is in the Eagle view. It also returns 4
    /// when pMotor is null.
    /// </summary>
    private float GetRadius()
    {
        float radius = 4;

        if (pMotor != null)
        {
            if (player.PlayerLevelInfo.Get.IsRageActive || pMotor.ModelView == PlayerMotor.ModelViewType.Eagle)
            {
                radius = 6;
            }
        }

        return radius;
    }

    private void CalcForRebuilLevel()
    {
        float radius = GetRadius();

        lastPlayerDist = playerDist;
        playerDist = Mathf.Abs(transform.position.x - _playerBuffs.transform.position.x) + Mathf.Abs(transform.position.z - _playerBuffs.transform.position.z);

        // Fires only when the player is inside the radius and the distance grew since the last
        // frame, which means the player has passed the nearest point. With radius 4, the distances
        // 3, 2, 1.5, 1.8 fire on the 1.8 frame. The player's height must also lie between 6 below
        // and 10 above this object.
        if (needCalcDist == true)
        {
            if (playerDist < radius && lastPlayerDist < playerDist)
            {
                bool isPlayerInYRange = _playerBuffs.transform.position.y >= transform.position.y - 6 && _playerBuffs.transform.position.y <= transform.position.y + 10;
                if (isPlayerInYRange)
                {
                    needRecalc = true;
                }
            }
        }
        else
        {
            // Re-arms only after the player leaves the radius.
            if (playerDist >= radius)
            {
                needCalcDist = true;
            }
        }


        if (needRecalc == true)
        {
            needRecalc = false;
            needCalcDist = false;
            Recalc();
        }
    }

    private void CalcForAnimation()
    {
        // Runs only while currentSpeed is below -0.01. The value -currentSpeed is the positive
        // speed that scales both thresholds, and this early return keeps that divisor at 0.01 or
        // more.
        if (_animation == null || (-pMotor.currentSpeed) < 0.01f)
            return;

        animLastDist = animDist;
        animDist = Mathf.Abs(transform.position.x - _playerBuffs.transform.position.x) + Mathf.Abs(transform.position.z - _playerBuffs.transform.position.z);
        animDelta = animDist - animLastDist;

        // Up plays when approaching within DistanceForUpMove*speed/8, so 5 at speed 16 gives 10.
        // Down plays when leaving past DistanceForDownMove*8/speed, so 3 at speed 16 gives 1.5.
        // Each clip is picked at random from its array.
        if (animDelta < 0 && !animStateUp && animDist <= DistanceForUpMove * ( - pMotor.currentSpeed) / 8)
        {
            animStateUp = true;
            _animation.Play(AnimationsUpMove[ UnityEngine.Random.Range(0, AnimationsUpMove.Length) ]);
        } else if (animDelta > 0 && animStateUp && animDist >= DistanceForDownMove * 8 / (- pMotor.currentSpeed))
        {
            animStateUp = false;
            _animation.Play(AnimationsDownMove[ UnityEngine.Random.Range(0, AnimationsDownMove.Length) ]);
        }
    }

    private void Update()
    {
        // Pooled instances arrive without player references. OnPoolActivate fills them, and the
        // checks start on the next frame.
        if (_playerBuffs == null)
        {
            OnPoolActivate();
            return;
        }

        CalcForRebuilLevel();
        CalcForAnimation();
    }

    private void OnTriggerEnter(Collider collider)
    {
        if(!collider.gameObject.CompareTag("Player"))
            return;

        Recalc();
    }
	
    public void Recalc()
    {
        // transform.parent must exist. The tracker's element, if there is one, replaces the
        // serialized one.
        MazeElementTracker mazeElementTracker = transform.parent.gameObject.GetComponent<MazeElementTracker>();
        if (mazeElementTracker != null)
        {
            mazeElement = mazeElementTracker.MElement;
        }

        LastInitMaze = this;

        if (mazeElement != null
            && mazeElement.mazePart != null
            && PartIdArrayStrings != null
            && PartIdArrayStrings.Length > 0
            && PartIdArrayStrings[PartIdArrayStrings.Length - 1] != mazeElement.mazePart.Id)
        {
            PartIdArrayStrings[PartIdArrayStrings.Length - 1] = mazeElement.mazePart.Id;
        }

        if (_playerBuffs.gameObject.tag == "Player" && _mazeGenerator != null && mazeElement != null)
        {

            pMotor.SideView = mazeElement.SideView;

            AudioManager.CurrentSettingId = mazeElement.SettingId;


            _cameraController.setSkyBox(mazeElement.SkyBox);
            _cameraController.setLevelSetting(mazeElement.SettingId);


            PlayerMotor player = _playerBuffs.gameObject.GetComponent<PlayerMotor>();

            // Key guidance is skipped while the player touches a corner or corner-prepare
            // collider.
            if (!player.existColliderByType(ColliderType.Corner) 
                && !player.existColliderByType(ColliderType.Corner_Prepare)) {

	            Key key = (Key)_playerBuffs.GetBuff(typeof(Key));

	            if (key != null) {
	                Debug.Log("Key");

	                // When the key shows a hint, the gate path is recomputed from here, unless
	                // this element is the next step, in which case that step is consumed. The
	                // arrow is reset either way.
	                if (key.hint && _mazeGenerator.PathToGate != null && _mazeGenerator.PathToGate.Count > 0) {
	                    if (mazeElement != _mazeGenerator.PathToGate[0]) {
	                        _mazeGenerator.searchPathToGate(mazeElement, key.ID);
	                        Debug.Log("searchPathToGate");
	                    }
	                    else {
	                        _mazeGenerator.PathToGate.RemoveAt(0);
	                    }

	                    _arrow.resetTarget();
	                }
	            }
	        }
			
			
			// The path to the target advances by one step on every qualifying Recalc, whichever
			// element was entered.
			if (_mazeGenerator.PathToTarget != null && _mazeGenerator.PathToTarget.Count > 0)
			{
				_mazeGenerator.PathToTarget.RemoveAt(0);
			}
			
            mazeElement.EnterOnce = true;

            MazeOctree.CalcActiveOctreeElements(mazeElement.Position);

            // The Vector4 order is forward, backward, right, left, each scaled by 4, so the
            // defaults of 10 give 40 in every direction.
            _mazeGenerator.SetupMaze(mazeElement, new Vector4(InitForward, InitBackward, InitRight, InitLeft) * 4, true);
        }
    }

    /// <summary>
    /// Repeats Start's player lookup and baseline reset, so a reused instance does not compare
    /// against stale distances.
    /// </summary>
    public void OnPoolActivate()
    {
        _playerBuffs = PlayerMotor.Get.GetComponent<PlayerBuffsContainer>();
        pMotor = PlayerMotor.Get.GetComponent<PlayerMotor>();

        needCalcDist = true;
        playerDist = Mathf.Abs(transform.position.x - _playerBuffs.transform.position.x) + Mathf.Abs(transform.position.z - _playerBuffs.transform.position.z);
        lastPlayerDist = playerDist;


        if (_animation != null)
        {
            _animation.wrapMode = WrapMode.Once;
            animDist = Mathf.Abs(transform.position.x - _playerBuffs.transform.position.x) + Mathf.Abs(transform.position.z - _playerBuffs.transform.position.z);
            animLastDist = animDist;
            animDelta = 0;
            animStateUp = false;
        }
    }
}
