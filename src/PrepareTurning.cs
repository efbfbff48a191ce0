/*
 * Sets up a turn at a maze element when the player enters this trigger, using the Directions flags
 * of the MazeElement that OnPoolActivate fetches from the parent's tracker. Enter compares the
 * player's rounded heading with each direction's world angle. A match on a direction with
 * EnableEnter off sends the player back; otherwise the world angles of exit-enabled directions go
 * to SetTurnParams. Exit closes a Once direction whose angle matches the player's heading and
 * disables exit on its opposite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Directions
{
	public int Angle;

	public bool EnableEnter;

	public bool EnableExit;

	public bool Once;
}

public class PrepareTurning : CommonCollider
{
	public GameObject ForceField;

	protected MazeElement _mazeElement;

	/// <summary>
	/// Debug text shared by all instances: reset on each Enter, appended with each direction's
	/// flags, and replaced by "Turn Back".
	/// </summary>
	public static string guiTemp = string.Empty;

	protected override void Enter()
	{
		playerMotor.PlayerController.State = PlayerState.Turning;
		playerAnimation.stopTurn(false);
		guiTemp = string.Empty;
		List<int> list = new List<int>();
		int heading = Mathf.RoundToInt(playerMotor.transform.rotation.eulerAngles.y);
		MathHelper.normalizeAngle(ref heading);
		for (int i = 0; i < _mazeElement.AvailableDirections.Count; i++)
		{
			int num = _mazeElement.AvailableDirections[i].Angle;
			// World angle is the relative Angle plus the trigger's rounded Y rotation; for
			// example, Angle 90 on a trigger rotated 180 gives 270.
			int num2 = num + Mathf.RoundToInt(base.transform.eulerAngles.y);
			MathHelper.normalizeAngle(ref num2);
			string str = guiTemp;
			guiTemp = str + " angle=" + _mazeElement.AvailableDirections[i].Angle + " enter=" + _mazeElement.AvailableDirections[i].EnableEnter + " exit=" + _mazeElement.AvailableDirections[i].EnableExit;
			if (heading == num2 && !_mazeElement.AvailableDirections[i].EnableEnter)
			{
				guiTemp = "Turn Back";
				playerMotor.PlayerController.TurnBack();
				return;
			}
			if (_mazeElement.AvailableDirections[i].EnableExit)
			{
				list.Add(num2);
			}
		}
		// Reached only when no direction forced a turn back; the list holds the world angles of
		// the EnableExit directions.
		base.Enter();
		playerMotor.PlayerController.SetTurnParams(list, base.transform.parent.transform.position);
	}

	protected override void Exit()
	{
		if (playerMotor == null)
		{
			return;
		}
		base.Exit();
		int heading = Mathf.RoundToInt(playerMotor.transform.rotation.eulerAngles.y);
		MathHelper.normalizeAngle(ref heading);
		for (int i = 0; i < _mazeElement.AvailableDirections.Count; i++)
		{
			int num = _mazeElement.AvailableDirections[i].Angle + Mathf.RoundToInt(base.transform.eulerAngles.y);
			MathHelper.normalizeAngle(ref num);
			if (heading == num && _mazeElement.AvailableDirections[i].Once)
			{
				_mazeElement.AvailableDirections[i].EnableEnter = false;
				if (ForceField != null)
				{
					StartCoroutine(showForceField(1f));
				}
				for (int j = 0; j < _mazeElement.AvailableDirections.Count; j++)
				{
					// Opposite of direction i's angle (Angle - 180, then normalized); the
					// direction with that angle loses EnableExit.
					int num2 = _mazeElement.AvailableDirections[i].Angle - 180;
					MathHelper.normalizeAngle(ref num2);
					if (_mazeElement.AvailableDirections[j].Angle == num2)
					{
						_mazeElement.AvailableDirections[j].EnableExit = false;
						break;
					}
				}
			}
		}
	}

	private IEnumerator showForceField(float time)
	{
		yield return new WaitForSeconds(time);
		ForceField.renderer.enabled = true;
	}

	public override void OnPoolActivate()
	{
		base.OnPoolActivate();
		_mazeElement = base.transform.parent.GetComponent<MazeElementTracker>().MElement;
		if (ForceField != null)
		{
			ForceField.renderer.enabled = false;
			// Manual wrap of the opposite of the first collider direction: 270 + 180 = 450 becomes
			// 90. The force field shows if that direction already has exit disabled.
			int num = ColliderDirections[0] + 180;
			if (num >= 360)
			{
				num -= 360;
			}
			for (int i = 0; i < _mazeElement.AvailableDirections.Count; i++)
			{
				if (!_mazeElement.AvailableDirections[i].EnableExit && _mazeElement.AvailableDirections[i].Angle == num)
				{
					ForceField.renderer.enabled = true;
					break;
				}
			}
		}
	}

	private void OnDrawGizmos()
	{
		if (_mazeElement != null)
		{
			Gizmos.DrawLine(base.transform.position, _mazeElement.Position);
		}
	}
}
