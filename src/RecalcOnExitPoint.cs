/*
 * The first time the player enters this trigger, builds the children of the level tree node,
 * unless a gate is already placed. It also shifts the shared part id history down one slot.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class RecalcOnExitPoint : MonoBehaviour {
    
    public LevelTreeNode LevelTN;
    bool isTriggered = false;
    
    public int Index;
    
    void Start () {
        isTriggered = false;
    }
    
    void OnTriggerEnter(Collider collider) {
        if (LevelTN == null || MazeGenerator.isGatePlaced)
            return;

        if (collider.gameObject.tag == "Player" && isTriggered == false) {
            isTriggered = true;
            LevelTN.CreateChildren();
            
            if (InitMaze.PartIdArrayStrings == null)
                InitMaze.PartIdArrayStrings = new string[3];

            // Drops the oldest entry: [a, b, c] becomes [b, c, null].
            for (int i = 0; i < InitMaze.PartIdArrayStrings.Length - 1; i++)
                InitMaze.PartIdArrayStrings[i] = InitMaze.PartIdArrayStrings[i + 1];

            InitMaze.PartIdArrayStrings[InitMaze.PartIdArrayStrings.Length - 1] = null;
        }
    }

    /// <summary>
    /// Re-arms the trigger.
    /// </summary>
    public void Reset() {
        isTriggered = false;
    }
}
