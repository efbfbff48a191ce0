/*
 * Each frame copies the player motor's first floor point, its floor direction and its floor scale
 * onto this transform, each one behind its own flag. The motor is looked up lazily and the lookup
 * is retried every frame until it is found.
 */
using UnityEngine;

public class PlayerFloor : MonoBehaviour
{
	public bool IsCheckFloorDirection;
	public bool IsCheckFloorScale;
	private PlayerMotor playerMotor;
	
	/// <summary>
	/// Small upward offset added to the floor point.
	/// </summary>
	public Vector3 AdditionalPosition = new Vector3(0f, 0.01f, 0f);
	public float ScaleModifier = 1f;
	public bool IsCheckFloorPosition = true;
	
	private void Update()
	{
		if (this.playerMotor == null)
		{
			GameObject gameObject = PlayerMotor.Get;
			if (gameObject != null)
			{
				this.playerMotor = gameObject.GetComponent<PlayerMotor>();
				if (this.playerMotor == null)
				{
					return;
				}
			}
			else
			{
				return;
			}
		}
		if (this.IsCheckFloorPosition)
		{
			base.transform.position = this.playerMotor.FloorPoint[0] + this.AdditionalPosition;
		}
		if (this.IsCheckFloorDirection)
		{
			base.transform.eulerAngles = this.playerMotor.FloorDirection;
		}
		if (this.IsCheckFloorScale)
		{
			// Applied uniformly on all axes; for example, FloorScale 2 with ScaleModifier 1 gives
			// a scale of (2, 2, 2).
			base.transform.localScale = new Vector3(this.playerMotor.FloorScale, this.playerMotor.FloorScale, this.playerMotor.FloorScale) * this.ScaleModifier;
		}
	}
}
