/*
 * Points this object at a target on the path to a gate. InitTarget enables it and seeds target
 * from PathToGate, resetTarget picks the goal in new_target, Update eases target toward that goal
 * and yaws the object to face it, and OffArrow hides and disables it.
 */
using UnityEngine;

public class Arrow : MonoBehaviour {
	public Vector3 target;		
	private Vector3 new_target;	
	private int ID;	
	private MazeGenerator _mazeGenerator;
	
	void Update () {
		// This is exponential smoothing: at 60 fps the factor is about 0.083, so each frame target
		// covers about 8% of the remaining distance.
		target = Vector3.Lerp(target, new_target, Time.deltaTime * 5);
		Vector3 v = target - transform.position;
		// Vector3.Angle is unsigned (0 to 180), so it is negated for positive x to get a signed
		// yaw: v = (1,0,0) gives 90, then -90.
		float angle = Vector3.Angle(new Vector3(v.x, 0, v.z), Vector3.back);
		if(v.x > 0)
			angle *= -1;
		// Only the middle Euler component changes, so the object turns only about the vertical
		// axis.
		transform.rotation = Quaternion.Euler(270, angle, 90);		
	}
	
	public void resetTarget () {		
			// With more than three path elements the goal is the fourth one; otherwise it is the
			// gate's "Gate" child, or the gate element itself when that child is absent.
			if(_mazeGenerator.PathToGate.Count > 3)
				new_target = _mazeGenerator.PathToGate[3].Position;	
			else {
				MazeElement element = _mazeGenerator.findGateElement(ID);
				Transform gate_transform = element.go.transform.FindChild("Gate");
				if(gate_transform != null)
					new_target = gate_transform.position ;
				else
					new_target = element.go.transform.position ;
			}
	}
	
	public void InitTarget(int _ID) {
		ID = _ID;	
		_mazeGenerator = GameManager.Get.GetComponent<MazeGenerator>();
		this.enabled = true;
		this.renderer.enabled = true;
		
		// Only target is seeded here; new_target keeps its last value until resetTarget runs.
		if(_mazeGenerator.PathToGate != null && _mazeGenerator.PathToGate.Count > 2)
			target = _mazeGenerator.PathToGate[2].Position;		
	}
	
	/// <summary>
	/// Disabling the component stops Update, so the arrow stays frozen until InitTarget enables it
	/// again.
	/// </summary>
	public void OffArrow(int _ID = 0) {
		this.enabled = false;
		this.renderer.enabled = false;
		target = Vector3.zero;
	}
}
