/*
 * Builds an endless level as a tree of nodes, each placing one maze part at an exit point with one
 * of four rotations. The constructor picks a part from the current group, filtered by player
 * speed, availability and overlap with parts already in the tree, and spawns an exit-point marker
 * linked back to the node. CreateMazeElements later builds the part's blocks and adds one child
 * node per exit point. CreateChildren builds those children and deletes the grandparent's branch,
 * so older branches are released. Static fields hold state shared by all nodes: the root, the
 * current group and a one-shot part override.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;


public class LevelTreeNode
{
	#region FIELDS

	/// <summary>
	/// Child nodes are added here by each child's constructor, one per exit point of this node's
	/// part.
	/// </summary>
	public List<LevelTreeNode> Children = new List<LevelTreeNode>();

	/// <summary>
	/// Shared by all nodes; it is the key into MazeGen.AviableMazeParts that random parts are drawn
	/// from.
	/// </summary>
	public static int CurrentGroupId  = 0;
	/// <summary>
	/// When above zero, the next part lookup uses this id instead of the requested one and resets
	/// it to 0.
	/// </summary>
	public static int NextPartId = 0;

	/// <summary>
	/// Group that was current when this node's part was picked; CreateMazeElements picks again if
	/// CurrentGroupId has changed since.
	/// </summary>
	private int PartGroupId;
	
	public LevelTreeNode Parent = null;
	
	private MazePart mazePart;
	
	private Vector3 Position;
	/// <summary>
	/// Y rotation in degrees: 0, 90, 180 or 270.
	/// </summary>
	private int Direction;
	
	/// <summary>
	/// Passed to part building and to MazeGen.DestructParts on delete, and included in the marker's
	/// name.
	/// </summary>
	public int ConstructIndex = 0;
	
	public static MazeGenerator MazeGen;
	
	GameObject go;
	
	public bool isCreated = false;
	public bool isDeleted = false;
	
	/// <summary>
	/// Non-zero in debug builds forces the part with this id when it is in the current group, and
	/// keeps a rejected forced part instead of searching on.
	/// </summary>
	public static int randomPartOff = 0;

	private static PlayerMotor playerMotor;
	#endregion

	/// <summary>
	/// The first node constructed becomes the root, and Delete with an excluded node moves the root
	/// to it. Overlap checks start here.
	/// </summary>
	public static LevelTreeNode RootNode = null;
	
	/// <summary>
	/// Конструктор класса
	/// </summary>
	/// <param name="iParent">Родитель его</param>
	/// <param name="iPosition">Позиция на которой появится кусок локации</param>
	/// <param name="iDirection">Вращение куска локации</param>
	/// <param name="iConstructIndex">ForDel</param>
	/// <param name="iLevelPart">Имя куска локации</param>
	public LevelTreeNode(LevelTreeNode iParent, Vector3 iPosition, int iDirection, int iConstructIndex, string iLevelPart = null)
	{
		Parent = iParent;
		if (Parent != null)
			Parent.Children.Add(this);
		
		if (RootNode == null) RootNode = this;
		
		Position = iPosition;
		
		// Maps index 0, 1, 2, 3 to 0, 180, 270, 90 degrees; any other value leaves Direction at 0.
		switch (iDirection)
		{
		case 0:
			Direction = 0;
			break;
		case 1:
			Direction = 180;
			break;
		case 2:
			Direction = 270;
			break;
		case 3:
			Direction = 90;
			break;
		default:
			break;
		}
		
		ConstructIndex = iConstructIndex;
	
		isCreated = false;
		
		// Looked up once on the GameManager and then shared by every node.
		if (MazeGen == null)
			MazeGen = GameManager.Get.GetComponent<MazeGenerator>();
		
		//--------------выбор куска локации по имени МесБлок------------
		string partName = FindMazePart(iLevelPart);
	
		// When this check fails, no marker is taken and go stays null.
		if (MazePart.ExitPointId == null)
		{
			Debug.LogError("Cannot find ExitPoint in the PART " + mazePart.Id + " of UNLIMIT LEVEL");
			return;
		}
		
		go = LevelResourcePool.GetPrefabByType("417", null);
		
		go.SetActive(true);
		
		go.transform.position = Position;
		go.transform.eulerAngles = new Vector3(0, Direction, 0);
		
		// The marker's RecalcOnExitPoint child is reset and pointed at this node.
		RecalcOnExitPoint recalc = go.transform.GetComponentInChildren<RecalcOnExitPoint>();
		recalc.Reset();
		recalc.LevelTN = this;

		// For example, construct index 3, group 1 and part "417" give "ExitPoint3-1-417".
		go.name = "ExitPoint" + ConstructIndex + "-" + CurrentGroupId + "-" + partName;
		//-------------------------------------------------------------
	}

	#region STATIC METHODS
	//-------выбор куска локации по имени МесБлок----------------
	private bool CheckSpeed(MazePart iMazePart){
		if (iMazePart == null)
			return false;
		
		// The player motor is cached in a static once it is found.
		if (playerMotor == null) {
						GameObject go = PlayerMotor.Get;
						if (go != null)
								playerMotor = go.GetComponent<PlayerMotor>();
		}
		float speed = 0f;
		// Without a motor, parts with no bounds pass at once and the others are checked against
		// MazeGen.PlayerSpeed.
		if (playerMotor == null) 
		{
			if (iMazePart.MinSpeed == 0f && iMazePart.MaxSpeed == 0f)
				return true;
			else
				speed = MazeGen.PlayerSpeed;
		} else
			speed = -playerMotor.GetSpeed();
		
		// A zero bound means no limit on that side. For example, MinSpeed 5, MaxSpeed 0 and speed
		// 7 pass; with MaxSpeed 6 the part is rejected.
		if (iMazePart.MinSpeed == 0 || iMazePart.MinSpeed <= speed)
			if (iMazePart.MaxSpeed == 0 || iMazePart.MaxSpeed >= speed)
				return true;
		return false;
	}
	
	private int GetRandomWithSpeedCheck(){
		MazePart iMazePart = null;
		int partIndex = -1;
		// Keeps drawing at random until a part fits the speed; if no part in the group fits, a
		// random part is returned at once.
		bool anyFits = false;
		for (int i = 0; i < MazeGen.AviableMazeParts [CurrentGroupId].Count && !anyFits; i++)
			anyFits = CheckSpeed(MazeGen.LevelParts [MazeGen.AviableMazeParts [CurrentGroupId] [i]]);
		if (!anyFits)
			return UnityEngine.Random.Range (0, MazeGen.AviableMazeParts [CurrentGroupId].Count);
		// iMazePart starts null, so at least one draw is made; the loop ends because the scan
		// above proved some part fits.
		while (!CheckSpeed(iMazePart)) {
			partIndex = UnityEngine.Random.Range (0, MazeGen.AviableMazeParts [CurrentGroupId].Count);
			string levelPartName = MazeGen.AviableMazeParts [CurrentGroupId] [partIndex];
			iMazePart = MazeGen.LevelParts [levelPartName];
		}
		return partIndex;
	}
	
	/// <returns>The MazePart name.</returns>
	/// <param name="iLevelPart">Part id, ie "417".</param>
	private string FindMazePart(string iLevelPart)
	{	
		if (NextPartId > 0) {
			iLevelPart = NextPartId.ToString(CultureInfo.InvariantCulture);
			NextPartId = 0;
		}
		
		string partName = iLevelPart;
		
		int partIndex = 0;
		// Null, "0" or an unknown id selects a random part from the current group; a known id is
		// used directly.
		if (iLevelPart == null || iLevelPart == "0" || !MazeGen.LevelParts.ContainsKey(iLevelPart) )
		{
			if (!MazeGen.AviableMazeParts.ContainsKey(CurrentGroupId)){
					Debug.LogError("Part group Id = "+CurrentGroupId+" not found (set by quest goal)");
			}
			
			// Each random pick ticks down the delay of every part in the group before availability
			// is checked; the chosen part's delay is restored at the end.
			for (int i = 0; i < MazeGen.AviableMazeParts[CurrentGroupId].Count; i++)
			{
				string levelPartName = MazeGen.AviableMazeParts[CurrentGroupId][i];
				MazePart mazePart_cur = MazeGen.LevelParts[levelPartName];
				mazePart_cur.DecrementDelay();
				MazeGen.LevelParts[levelPartName] = mazePart_cur;
			}
			
			if (Debug.isDebugBuild)
			{
				if (randomPartOff != 0)
				{
					partIndex = MazeGen.AviableMazeParts[CurrentGroupId].IndexOf(randomPartOff.ToString());
					partIndex = partIndex == -1 ? GetRandomWithSpeedCheck() : partIndex;
				}
				else
				{
					partIndex = GetRandomWithSpeedCheck();
				}
			}
			else
			{
				partIndex = GetRandomWithSpeedCheck();
			}
			
			// The search walks forward from the drawn index and wraps around: with 4 parts and a
			// start of 2 it tries 2, 3, 0, 1 and then stops.
			int partIndex_start = partIndex;
			bool isPartFound = false;
			MazePart foundedMazePart = null;
			while(!isPartFound)
			{
				partName = MazeGen.AviableMazeParts[CurrentGroupId][partIndex];
				foundedMazePart = MazeGen.LevelParts[partName];
				
				if (!CheckSpeed(foundedMazePart)){
					partIndex++;
					if (partIndex >= MazeGen.AviableMazeParts[CurrentGroupId].Count)
						partIndex = 0;
					// After a full lap without a fit, the loop ends with the last part examined.
					if (partIndex == partIndex_start)
						isPartFound = true;
					continue;
				}
				
				// The part's min and max corners are rotated by Direction and offset by Position,
				// giving the box tested against the whole tree from RootNode.
				Vector3 v1 = Position + foundedMazePart.GetPositionByDirection(Direction, foundedMazePart.MinX, foundedMazePart.MinY, foundedMazePart.MinZ);
				Vector3 v2 = Position + foundedMazePart.GetPositionByDirection(Direction, foundedMazePart.MaxX, foundedMazePart.MaxY, foundedMazePart.MaxZ);
				
				if (foundedMazePart.CanGetThisPart() && !CheckBlockSize(v1, v2, RootNode))
				{
					isPartFound = true;
				}
				else
				{
					if (randomPartOff == 0)
					{
						partIndex++;
						if (partIndex >= MazeGen.AviableMazeParts[CurrentGroupId].Count)
							partIndex = 0;
						if (partIndex == partIndex_start)
							isPartFound = true;
					}
					else
					{
						// A forced part is kept even when it is rejected.
						isPartFound = true;
					}
				}
				
			}

			mazePart = foundedMazePart;
		}else
			mazePart = MazeGen.LevelParts[iLevelPart];
		
		// Recorded so that CreateMazeElements can detect a later group change.
		PartGroupId = CurrentGroupId;
		
		mazePart.RestoreDelay();
		return partName;
	}
	
	public void CreateMazeElements()
	{
		// This guard makes repeated calls do nothing, so CreateChildren can run over children that
		// are already built.
		if (isCreated) return;
		
		
		// The final part replaces the chosen one once missions are complete or the hall count is
		// reached; a HallsCount of -1 means no hall limit.
		if( MazeGen.FinalPart != null && (MissionsManager.instance.IsMissionsComplete() ||
   		   ( MazeGen.HallsCount != -1 &&(MazeGen.CurrentHall >= MazeGen.HallsCount))))
		{
			mazePart = MazeGen.LevelParts[MazeGen.FinalPart];
		}
		else if(PartGroupId != CurrentGroupId)
		{
			// Picks again from the new group; NextPartId still overrides the pick if it is set.
			FindMazePart(null);
		}
		
		List<MazeElement> localMazeElements = mazePart.GetMazeElements(Position, Direction, ConstructIndex);
		if (localMazeElements.Count == 0)
		{
			Debug.LogError("Part " + mazePart.Id + " does not contain blocks!");	
		}
		for (int i = 0; i < localMazeElements.Count; i++)
		{
			MazeElement me = localMazeElements[i];

			// Each exit point becomes a child node with a fresh construct index; its part is
			// picked now but built only when CreateChildren runs on this node.
			if (me.MazeElementTypeString == "ExitPoint")
			{
				MazeGen.CurrectConstructIndex++;
				new LevelTreeNode(this, me.Position, me.Direction, MazeGen.CurrectConstructIndex);
			}
			else
			{
				// Other elements start disabled and are registered with the octree.
				me.Enabled = false;
				MazeOctree.ConnectMazeElement(localMazeElements[i]);
			}
		}
		
		// Exit-point elements are appended as well.
		MazeGen.MazeElements.AddRange(localMazeElements);
		isCreated = true;
	}
	
	public void CreateChildren()
	{
		for( int i = 0; i < Children.Count; i++){
			LevelTreeNode ltn = Children[i];
			ltn.CreateMazeElements();
		}
		// Removes the grandparent and everything under it except this node's parent, which becomes
		// the root.
		DeleteParent();
	}
	
	public void Delete(LevelTreeNode iExcludeNode = null)
	{
		// The excluded node becomes the new root, so later overlap checks start from the surviving
		// branch.
		if (iExcludeNode!=null) RootNode = iExcludeNode;
		
		for( int i = 0; i < Children.Count; i++){
			LevelTreeNode ltn = Children[i];
			if (ltn == iExcludeNode) continue;
			
			// A child that was never built hands its picked part back through AddBackUnusedPart.
			if (!ltn.isCreated){
				ltn.mazePart.AddBackUnusedPart();
			}
			
			ltn.Delete(iExcludeNode);
		}
	
		MazeGen.DestructParts(ConstructIndex);
		
		isDeleted = true;
		LevelResourcePool.HidePrefab(go);		
	}
	
	private void DeleteParent(){
		if (Parent != null)
			if (Parent.Parent != null)
				Parent.Parent.Delete(Parent);
	}
	
	public bool CheckBlockSize(Vector3 iMinPos, Vector3 iMaxPos, LevelTreeNode iLTN)
	{	
		// Depth-first search that stops at the first node whose part reports an overlap; a node
		// without a part counts as no overlap, and its children are not visited.
		if (iLTN == null || iLTN.mazePart == null) return false;
		
		if (iLTN.mazePart.CheckBlockSize(iLTN.Position, iLTN.Direction, iMinPos, iMaxPos)) return true;
		
		if (iLTN.Children != null && iLTN.Children.Count > 0)
		{
			for(int i = 0; i < iLTN.Children.Count; i ++)
			{
				LevelTreeNode ltn = iLTN.Children[i];
				
				// Called on iLTN, but the result depends only on the arguments.
				if (iLTN.CheckBlockSize(iMinPos, iMaxPos, ltn))
					return true;
			}
		}

		return false;
	}
	#endregion

	#region NON-STATIC METHODS

	/// <summary>
	/// Draws this node's part, then recurses into every child.
	/// </summary>
	public void DrawGizmos()
	{
		if (mazePart != null)
			mazePart.DrawGizmos(Position, Direction);
		
		for(int i = 0; i < Children.Count; i++){
			LevelTreeNode ltn = Children[i];
			ltn.DrawGizmos();
		}
	}
	#endregion

}
