/*
 * Releases the player's left or right strafe block when the player leaves this trigger or the wall
 * is destroyed. It clears the PlayerController slot only while that slot still holds this wall's
 * GameObject, so a block set by another wall survives. The PlayerMotor is cached on the first
 * player exit.
 */
using UnityEngine;

public class BlockStrafeWall : MonoBehaviour
{
    /// <summary>
    /// Selects which slot is released; values other than Left or Right release nothing.
    /// </summary>
    public BlockStrafeDirection blockStrafeDirection;

    protected PlayerMotor playerMotor;

    private void OnTriggerEnter(Collider collider)
    {
    }

    private void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            if (playerMotor == null)
            {
                playerMotor = collider.gameObject.GetComponent<PlayerMotor>();
            }
            CloseCollider();
        }
    }

    private void CloseCollider()
    {
        if (blockStrafeDirection == BlockStrafeDirection.Left)
        {
            if (playerMotor.PlayerController.BlockLeftStrafe == base.gameObject)
            {
                playerMotor.PlayerController.BlockLeftStrafe = null;
            }
        }
        else if (blockStrafeDirection == BlockStrafeDirection.Right && playerMotor.PlayerController.BlockRightStrafe == base.gameObject)
        {
            playerMotor.PlayerController.BlockRightStrafe = null;
        }
    }

    private void OnDestroy()
    {
        // The motor is cached only by a player exit, so a wall the player never left clears
        // nothing here.
        if (playerMotor != null)
        {
            if (blockStrafeDirection == BlockStrafeDirection.Left)
            {
                if (playerMotor.PlayerController.BlockLeftStrafe == base.gameObject)
                {
                    playerMotor.PlayerController.BlockLeftStrafe = null;
                }
            }
            else if (blockStrafeDirection == BlockStrafeDirection.Right && playerMotor.PlayerController.BlockRightStrafe == base.gameObject)
            {
                playerMotor.PlayerController.BlockRightStrafe = null;
            }
        }
    }
}
