/*
 * Drives one round of a cinematic, built from an XML node whose "animation" children become
 * CinematicAnimation entries keyed by the manager's action ids. Each frame the manager calls
 * Update, which looks up the animation for CinematicManager.CinematicInsideId and advances its
 * timed lists (placing, hiding, linking and animating objects, events, effects, positions,
 * black-screen fades, swaps for collectables) through one-shot countdowns. It then advances any
 * QTE, chooses the next animation by QTE result or by the animation's own sequence, and returns
 * how much the time scale should be reduced. QTE state is held in static fields, so it is shared
 * by every round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CinematicRound
{
	/// <summary>
	/// Round number read from the node's id attribute; it stays 0 when the attribute is missing or
	/// not an integer, because TryParse writes 0 on failure.
	/// </summary>
	public int id;
	/// <summary>
	/// Keyed by the integer that CinematicManager.ActionDict maps an animation name to, the same
	/// kind of value CinematicInsideId holds, so every per-frame method reads the entry for the
	/// manager's current animation.
	/// </summary>
	public Dictionary<int,CinematicAnimation> AnimationDict;
	
	private CinematicManager cinematicManager;
	
	/// <summary>
	/// Keeps the manager before the loop, because the loop needs its ActionDict to turn each
	/// animation's name into a key.
	/// </summary>
	public CinematicRound(XMLNode iNode, CinematicManager iCinematicManager)
	{
		AnimationDict = new Dictionary<int, CinematicAnimation>();
		
		cinematicManager = iCinematicManager;
		id = 0;
		int.TryParse(iNode.GetValue("@id>0"), out id);
		
		XMLNodeList animationList = iNode["animation"] as XMLNodeList;
		for(int i=0; i<animationList.Count; ++i)
		{
			XMLNode animationNode = (XMLNode)animationList[i];
			string name = animationNode.GetValue("@name>0");
			CinematicAnimation animation = new CinematicAnimation(animationNode);
			// A name missing from ActionDict throws KeyNotFoundException, and two nodes with the
			// same name leave only the later one in the dictionary.
			AnimationDict[cinematicManager.ActionDict[name]] = animation;
		}
	}
	
	/// <summary>
	/// Static, so one QTE in progress blocks the start of new non-slide QTEs in every round until
	/// it finishes; isReaction is read here but set elsewhere.
	/// </summary>
	public static bool isWaitForReaction = false;
	public static bool isReaction = false;
	/// <summary>
	/// Countdown in seconds for a slide QTE; it is loaded from the QTE's Duration only when it has
	/// reached zero or below, so an unfinished countdown carries over between frames.
	/// </summary>
	public static float IdleStay = 0;
	
	/// <summary>
	/// Value returned by Update, equal to 1 minus the active QTE's TimeScale while it runs and 0
	/// otherwise; for example, a TimeScale of 0.25 gives 0.75.
	/// </summary>
	private float reduceTimeScale = 0;
	/// <summary>
	/// The single active QTE; Update advances it each frame and closes and clears it once
	/// BaseQTE.Done is seen.
	/// </summary>
	public static BaseQTE qte;
	
	/// <summary>
	/// Any name other than "CloudQTE", including null, maps to QTETypes.Sequence.
	/// </summary>
	private QTETypes GetQTEByName(string iName)
	{
		if (iName == "CloudQTE")
		{
			return QTETypes.Cloud;
		}
		else if (iName == "SequenceQTE")
		{
			return QTETypes.Sequence;
		}
		
		return QTETypes.Sequence;
	}
	
	private static MeshRenderer meshBlackPlaneRenderer;
	
	/// <summary>
	/// Coroutine that fades the camera's black plane in, holds it opaque and fades it out over
	/// iTime seconds of scaled time, then disables the plane again.
	/// </summary>
	public static IEnumerator blackPlanEnumerator(float iTime)
	{
		// The renderer is looked up once and cached in a static field, so later fades in any round
		// reuse it.
		if (meshBlackPlaneRenderer == null)
		{
			meshBlackPlaneRenderer = CameraController.Get.blackPlane.GetComponent<MeshRenderer>();
		}
		float beginTime = iTime;
		meshBlackPlaneRenderer.enabled = true;
		meshBlackPlaneRenderer.material.color = new Color(0,0,0,0);
		while (iTime > 0)
		{
			iTime -= Time.deltaTime;
			// Alpha changes at a fixed 3 per second in both fade parts, whatever the duration;
			// with iTime = 1, it rises from 0 to about 1 while iTime falls to 0.66, stays 1 down
			// to 0.33, then falls from about 1 to 0.
			if (iTime > (beginTime * 0.66f))
			{
				float alpha = (beginTime - iTime) * 3;
				meshBlackPlaneRenderer.material.color = new Color(meshBlackPlaneRenderer.material.color.r, meshBlackPlaneRenderer.material.color.g, meshBlackPlaneRenderer.material.color.b, alpha);
			}
			else if (iTime > (beginTime * 0.33f))
			{
				meshBlackPlaneRenderer.material.color = new Color(meshBlackPlaneRenderer.material.color.r, meshBlackPlaneRenderer.material.color.g, meshBlackPlaneRenderer.material.color.b, 1);
			}
			else
			{
				float alpha = iTime * 3;
				meshBlackPlaneRenderer.material.color = new Color(meshBlackPlaneRenderer.material.color.r, meshBlackPlaneRenderer.material.color.g, meshBlackPlaneRenderer.material.color.b, alpha);
			}
			// Yields once per frame, so each pass subtracts exactly one frame's deltaTime.
			yield return true;
		}
		// Restores full transparency and hides the plane even if the last frame left a small or
		// negative alpha.
		meshBlackPlaneRenderer.material.color = new Color(0,0,0,0);
		meshBlackPlaneRenderer.enabled = false;
	}
	
	/// <summary>
	/// Each entry waits TimeOffset seconds from when this animation becomes current and then fires
	/// once; UpdateListHideObj, UpdateListLinkObj, UpdateListAnimateObj, UpdateListEvent,
	/// UpdateListSetPosition, UpdateListBlackScreen and UpdateListReplaceForCollect follow the same
	/// pattern with a different action.
	/// </summary>
	private void UpdateListPlaceObj()
	{
		if (AnimationDict[cinematicManager.CinematicInsideId].ListPlaceObj.Count <= 0)
		{
			return;
		}
		
		for (int i = 0; i < AnimationDict[cinematicManager.CinematicInsideId].ListPlaceObj.Count; i++)
		{
			CinematicPlaceObj cinematicPlaceObj = AnimationDict[cinematicManager.CinematicInsideId].ListPlaceObj [i];
			
			// An entry whose TimeOffset is already 0 or below is skipped, so it never fires; for
			// example, 0.05 with 0.02-second frames becomes 0.03, then 0.01, then -0.01, and it
			// fires on the third frame and never again.
			if (cinematicPlaceObj.TimeOffset > 0)
			{
				cinematicPlaceObj.TimeOffset -= Time.deltaTime;
				if (cinematicPlaceObj.TimeOffset <= 0)
				{
					cinematicManager.CreateObjectsAfterWinOrLoose(cinematicPlaceObj);
				}
			}
			
			// Stores the decremented copy back at index i; without this store, a struct element
			// would keep its old offset and fire on every frame.
			AnimationDict[cinematicManager.CinematicInsideId].ListPlaceObj[i] = cinematicPlaceObj;
		}
	}
	
	/// <summary>
	/// Once an entry's countdown expires, hides the created object at ObjIndex.
	/// </summary>
	private void UpdateListHideObj()
	{
		if (AnimationDict[cinematicManager.CinematicInsideId].ListHideObj.Count <= 0)
		{
			return;
		}
		
		for (int i = 0; i < AnimationDict[cinematicManager.CinematicInsideId].ListHideObj.Count; i++)
		{
			CinematicHideObj cinematicHideObj = AnimationDict[cinematicManager.CinematicInsideId].ListHideObj [i];
			
			if (cinematicHideObj.TimeOffset > 0)
			{
				cinematicHideObj.TimeOffset -= Time.deltaTime;
				if (cinematicHideObj.TimeOffset <= 0)
				{
					cinematicManager.HideCreatedObject(cinematicHideObj.ObjIndex);
				}
			}
			
			AnimationDict[cinematicManager.CinematicInsideId].ListHideObj[i] = cinematicHideObj;
		}
	}
	
	/// <summary>
	/// Once an entry's countdown expires, passes the entry's Enabled flag and Name to the manager
	/// for the created object at ObjIndex.
	/// </summary>
	private void UpdateListAnimateObj()
	{
		if (AnimationDict[cinematicManager.CinematicInsideId].ListAnimateObj.Count <= 0)
		{
			return;
		}
		
		for (int i = 0; i < AnimationDict[cinematicManager.CinematicInsideId].ListAnimateObj.Count; i++)
		{
			CinematicAnimateObj cinematicAnimateObj = AnimationDict[cinematicManager.CinematicInsideId].ListAnimateObj [i];
			
			if (cinematicAnimateObj.TimeOffset > 0)
			{
				cinematicAnimateObj.TimeOffset -= Time.deltaTime;
				if (cinematicAnimateObj.TimeOffset <= 0)
				{
					cinematicManager.AnimateCreatedObject(cinematicAnimateObj.ObjIndex, cinematicAnimateObj.Enabled, cinematicAnimateObj.Name);
				}
			}
			
			AnimationDict[cinematicManager.CinematicInsideId].ListAnimateObj[i] = cinematicAnimateObj;
		}
	}
	
	/// <summary>
	/// Once an entry's countdown expires, reparents the created object at ObjIndex, with the
	/// Position, Rotation and the two flags passed to the manager as given.
	/// </summary>
	private void UpdateListLinkObj()
	{
		if (AnimationDict[cinematicManager.CinematicInsideId].ListLinkObj.Count <= 0)
		{
			return;
		}
		
		for (int i = 0; i < AnimationDict[cinematicManager.CinematicInsideId].ListLinkObj.Count; i++)
		{
			CinematicLinkObj cinematicLinkObj = AnimationDict[cinematicManager.CinematicInsideId].ListLinkObj [i];
			
			if (cinematicLinkObj.TimeOffset > 0)
			{
				cinematicLinkObj.TimeOffset -= Time.deltaTime;
				if (cinematicLinkObj.TimeOffset <= 0)
				{
					// An empty Parent relinks to a null parent; otherwise the relink happens once
					// for each AnimationObjectList entry with that Name, and never if none
					// matches.
					if (cinematicLinkObj.Parent != string.Empty)
					{
						for (int j = 0; j < cinematicManager.AnimationObjectList.Length; j++)
						{
							if (cinematicManager.AnimationObjectList[j].Name == cinematicLinkObj.Parent)
							{
						      // FindChild returns null when Path is not found under the parent,
						      // and that null is passed on to RelinkParentObject.
						      Transform findObj = cinematicManager.AnimationObjectList[j].go.transform.FindChild(cinematicLinkObj.Path);
							  cinematicManager.RelinkParentObject(cinematicLinkObj.ObjIndex, findObj, cinematicLinkObj.Position, cinematicLinkObj.Rotation, cinematicLinkObj.isNeedPosition, cinematicLinkObj.isNeedRotation);
							}
					    }
						
					}
					else	
					{
						cinematicManager.RelinkParentObject(cinematicLinkObj.ObjIndex, null, cinematicLinkObj.Position, cinematicLinkObj.Rotation, cinematicLinkObj.isNeedPosition, cinematicLinkObj.isNeedRotation);
					}
				}
			}
			
			AnimationDict[cinematicManager.CinematicInsideId].ListLinkObj[i] = cinematicLinkObj;
		}
	}
	
	/// <summary>
	/// Once an event's countdown expires, it either sends a message to named cinematic objects or,
	/// with no Target, shows a dialog.
	/// </summary>
	private void UpdateListEvent()
	{
		if (AnimationDict[cinematicManager.CinematicInsideId].ListCinematicEvent.Count <= 0)
		{
			return;
		}
		
		for (int i = 0; i < AnimationDict[cinematicManager.CinematicInsideId].ListCinematicEvent.Count; i++)
		{
			CinematicEvent cinematicEvent = AnimationDict[cinematicManager.CinematicInsideId].ListCinematicEvent [i];
			
			if (cinematicEvent.TimeOffset > 0)
			{
				cinematicEvent.TimeOffset -= Time.deltaTime;
				if (cinematicEvent.TimeOffset <= 0)
				{
					if (!string.IsNullOrEmpty(cinematicEvent.Target))
					{
					for (int j = 0; j < cinematicManager.AnimationObjectList.Length; j++)
					{
						  if (cinematicManager.AnimationObjectList[j].Name == cinematicEvent.Target)
						  {
							// Sends Name as a Unity message with Param to every object whose Name
							// matches; DontRequireReceiver means objects without a matching method
							// are ignored without an error.
							cinematicManager.AnimationObjectList[j].go.SendMessage(cinematicEvent.Name, cinematicEvent.Param, SendMessageOptions.DontRequireReceiver);
						  }
					}
					}
					else
					{
						cinematicManager.ShowDialog(cinematicEvent);
					}
				}
			}
			
			AnimationDict[cinematicManager.CinematicInsideId].ListCinematicEvent[i] = cinematicEvent;
		}
	}
	
	/// <summary>
	/// Returns the first AnimationObjectList entry whose Name equals iName, or null if none does.
	/// </summary>
	GameObject SearchCinematicGameObject(string iName)
	{
		for (int j = 0; j < cinematicManager.AnimationObjectList.Length; j++)
		{
			if (cinematicManager.AnimationObjectList[j].Name == iName)
			{
				return cinematicManager.AnimationObjectList[j].go;	
			}
		}
		return null;
	}
		
	/// <summary>
	/// Once an entry's countdown expires, places Target relative to the LocalFor object, provided
	/// both are found by name.
	/// </summary>
	private void UpdateListSetPosition()
	{
		if (AnimationDict[cinematicManager.CinematicInsideId].ListCinematicSetPosition.Count <= 0)
		{
			return;
		}
		
		for (int i = 0; i < AnimationDict[cinematicManager.CinematicInsideId].ListCinematicSetPosition.Count; i++)
		{
			CinematicSetPosition cinematicSetPosition = AnimationDict[cinematicManager.CinematicInsideId].ListCinematicSetPosition [i];
			
			if (cinematicSetPosition.TimeOffset > 0)
			{
				cinematicSetPosition.TimeOffset -= Time.deltaTime;
				if (cinematicSetPosition.TimeOffset <= 0)
				{
					GameObject targetObject = SearchCinematicGameObject(cinematicSetPosition.Target);
					GameObject localForObject = SearchCinematicGameObject(cinematicSetPosition.LocalFor);
					
					if (targetObject != null && localForObject != null)
					{
					   // The offset is rotated by the target's own rotation and not by LocalFor's,
					   // then added to LocalFor's world position.
					   targetObject.transform.position = localForObject.transform.position + targetObject.transform.TransformDirection(cinematicSetPosition.Position);
					}
				}
			}
			
			AnimationDict[cinematicManager.CinematicInsideId].ListCinematicSetPosition[i] = cinematicSetPosition;
		}
	}
	
	/// <summary>
	/// Once an entry's countdown expires, starts a black-screen fade of Duration seconds on the
	/// manager, which hosts the coroutine.
	/// </summary>
	private void UpdateListBlackScreen()
	{
		if (AnimationDict[cinematicManager.CinematicInsideId].ListCinematicBlackScreen.Count <= 0)
		{
			return;
		}
		
		for (int i = 0; i < AnimationDict[cinematicManager.CinematicInsideId].ListCinematicBlackScreen.Count; i++)
		{
			CinematicBlackScreen cinematicBlackScreen = AnimationDict[cinematicManager.CinematicInsideId].ListCinematicBlackScreen [i];
			
			if (cinematicBlackScreen.TimeOffset > 0)
			{
				cinematicBlackScreen.TimeOffset -= Time.deltaTime;
				if (cinematicBlackScreen.TimeOffset <= 0)
				{
					
					// Nothing stops a fade that is already running, so two overlapping fades write
					// the same material at the same time.
					cinematicManager.StartCoroutine(blackPlanEnumerator(cinematicBlackScreen.Duration));		
				}	
			}
			
			AnimationDict[cinematicManager.CinematicInsideId].ListCinematicBlackScreen[i] = cinematicBlackScreen;
		}
	}
	
	/// <summary>
	/// Plays an audio effect in one of two ways, depending on whether the effect definition has an
	/// AudioPath.
	/// </summary>
	private void PlaySoundEffect(CinematicEffect cinematicEffect, CinematicEffects cinematicEffects)
	{
		string iPrefab = cinematicEffects.Prefab;

		// Without an AudioPath, the sound named by Prefab is played through an AudioPointer on the
		// effect object, if it has one.
		if (string.IsNullOrEmpty(cinematicEffects.AudioPath))
		{
			AudioPointer pointer = cinematicManager.EffectDict[cinematicEffect.Name].go.GetComponent<AudioPointer>();
			if (pointer != null)
				pointer.Play(iPrefab, -1);
		}
		else
		{
			// With an AudioPath, goFX is instantiated as a child of the effect object with zeroed
			// local position and rotation and unit scale, then its AudioList is played.
			GameObject go = Object.Instantiate(cinematicEffects.goFX)  as GameObject;
			if (go != null)
			{
				go.name = cinematicEffects.goFX.name;
         	    go.transform.parent = cinematicEffects.go.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localEulerAngles = Vector3.zero;
				go.transform.localScale = Vector3.one;

				AudioList audioList = go.GetComponent<AudioList>();
			    // Play is deferred by one frame through StartAudioList, so it runs only after the
			    // new object's Start.
			    cinematicManager.StartCoroutine(StartAudioList (audioList ));
			}
		}
	}
	
	private IEnumerator StartAudioList (AudioList audioList )
	{
		// Waiting one frame lets Unity run Start on the newly created object before Play is
		// called.
		yield return null;
		audioList.Play();
	}
	
	
	/// <summary>
	/// Fires each effect once its countdown expires; an effect's Type picks the action, and any
	/// Type other than "audio", "video" or "burning" does nothing when it fires.
	/// </summary>
	private void UpdateListEffect()
	{
		if (AnimationDict[cinematicManager.CinematicInsideId].ListCinematicEffect.Count <= 0)
		{
			return;
		}
		
		for (int i = 0; i < AnimationDict[cinematicManager.CinematicInsideId].ListCinematicEffect.Count; i++)
		{
			CinematicEffect cinematicEffect = AnimationDict[cinematicManager.CinematicInsideId].ListCinematicEffect [i];
			
			// While Time.timeScale is 0, no effect counts down, which also keeps the division
			// below from dividing by zero.
			if (cinematicEffect.TimeOffset > 0 && Time.timeScale > 0.0f)
			{
				if (cinematicManager.EffectDict[cinematicEffect.Name].Type == "audio")
				{
					// Audio effects count in real time, because scaled deltaTime is divided back
					// by the scale; at timeScale 0.25 a scaled delta of 0.005 counts as 0.02
					// seconds, so audio keeps its timing during slow motion.
					cinematicEffect.TimeOffset -= Time.deltaTime / Time.timeScale;
				}
				else
				{
					cinematicEffect.TimeOffset -= Time.deltaTime;
				}
				
				if (cinematicEffect.TimeOffset <= 0)
				{
					if (cinematicManager.EffectDict[cinematicEffect.Name].Type == "audio")
					{
						PlaySoundEffect(cinematicEffect, cinematicManager.EffectDict[cinematicEffect.Name]);	
					}
					else if(cinematicManager.EffectDict[cinematicEffect.Name].Type == "video")
					{
						// A video effect is taken from EffectManager and activated at the effect
						// object's world position with no rotation.
						GameObject effect = EffectManager.GetEffect(cinematicManager.EffectDict[cinematicEffect.Name].goFX);
						EffectManager.ActivateEffect(effect, cinematicManager.EffectDict[cinematicEffect.Name].go.transform.position , Quaternion.identity, 1.0f, true);
					}
					else if (cinematicManager.EffectDict[cinematicEffect.Name].Type == "burning")
					{
						// A burning effect is added to the effect object's PlayerEffectPoints and
						// removed again Duration seconds later by StopEffectBurning.
						PlayerEffectPoints playerEffectPoints = cinematicManager.EffectDict[cinematicEffect.Name].go.GetComponent<PlayerEffectPoints>();
						if (playerEffectPoints != null)
						{
							playerEffectPoints.AddBurning();
							cinematicManager.StartCoroutine(StopEffectBurning(cinematicEffect.Duration, playerEffectPoints));
						}
					}
				}
			}
			
			AnimationDict[cinematicManager.CinematicInsideId].ListCinematicEffect[i] = cinematicEffect;
		}
	}

	IEnumerator HideRenderers (GameObject iGo)
	{
		// WaitForSeconds uses scaled time, so under a reduced time scale the 0.2-second delay
		// lasts longer in real time.
		yield return new WaitForSeconds (0.2f);
		// Only active renderers under iGo, and iGo's own, are returned and disabled; the object
		// itself stays active.
		Renderer[] renderers = iGo.GetComponentsInChildren<Renderer> ();
		for (int i = 0; i < renderers.Length; ++i)
		{
			renderers[i].enabled = false;
		}
	}

	/// <summary>
	/// Spawns iCount pooled items of type PrefabId, each at a random point on the segment from
	/// iStart to iFinish, then moved by a random offset of up to iRadius on each axis.
	/// </summary>
	void FillPart(Vector3 iStart, Vector3 iFinish, float iRadius, int iCount, string PrefabId)
	{
		Vector3 delta = iFinish - iStart;
		for (int i = 0; i < iCount; ++i)
		{
			
			float deltaValue = UnityEngine.Random.value;
			Vector3 randomPoint = iStart + delta * deltaValue;
			// Each axis offset lies in [-iRadius, iRadius); with iRadius 0.3, a point can move up
			// to 0.3 along x, y and z independently, which is a cube and not a sphere.
			randomPoint = randomPoint + new Vector3 ((UnityEngine.Random.value - 0.5f) * iRadius * 2, (UnityEngine.Random.value - 0.5f) * iRadius * 2, (UnityEngine.Random.value - 0.5f) * iRadius * 2);
			GameObject collectable = LevelResourcePool.GetItemPrefabByType (PrefabId, null);
			// Items are parented to the level holder, not to the cinematic object, so they remain
			// after that object is hidden.
			collectable.transform.parent = GameManager.Get.levelHolder.transform;
			collectable.transform.position = randomPoint;
			
			collectable.SetActive (true);
			LevelResourcePool.ActivateMessage(collectable);
		}
	}

	/// <summary>
	/// Replaces a rigged character with collectables by filling each bone segment of its skeleton
	/// with items of the named prefab.
	/// </summary>
	void FillByPrefabs(GameObject iGo, string iPrefab)
	{
		PrefabData prefabData = PrefabStorage.Get.GetPrefabByName(iPrefab);
		// Does nothing when the object is null or no prefab has that name.
		if (iGo == null || prefabData ==null)
		{
			return;
		}

		// Every path below must exist under iGo; a missing one yields a null Transform, and
		// reading its position further down throws.
		Transform pelvis = iGo.transform.FindChild("MOB/Guard1_Root/Guard1/Guard1 Pelvis");
		Transform spine = iGo.transform.FindChild("MOB/Guard1_Root/Guard1/Guard1 Pelvis/Guard1 Spine");
		Transform spine1 = iGo.transform.FindChild("MOB/Guard1_Root/Guard1/Guard1 Pelvis/Guard1 Spine/Guard1 Spine1");
		Transform neck = iGo.transform.FindChild("MOB/Guard1_Root/Guard1/Guard1 Pelvis/Guard1 Spine/Guard1 Spine1/Guard1 Neck");
		Transform head = iGo.transform.FindChild("MOB/Guard1_Root/Guard1/Guard1 Pelvis/Guard1 Spine/Guard1 Spine1/Guard1 Neck/Guard1 Head");

		Transform leftUpArm = iGo.transform.FindChild("MOB/Guard1_Root/Guard1/Guard1 Pelvis/Guard1 Spine/Guard1 Spine1/Guard1 Neck/Guard1 L Clavicle/Guard1 L UpperArm");
		Transform leftForeArm = iGo.transform.FindChild("MOB/Guard1_Root/Guard1/Guard1 Pelvis/Guard1 Spine/Guard1 Spine1/Guard1 Neck/Guard1 L Clavicle/Guard1 L UpperArm/Guard1 L Forearm");
		Transform leftHand = iGo.transform.FindChild("MOB/Guard1_Root/Guard1/Guard1 Pelvis/Guard1 Spine/Guard1 Spine1/Guard1 Neck/Guard1 L Clavicle/Guard1 L UpperArm/Guard1 L Forearm/Guard1 L Hand");
		
		Transform RighUpArm = iGo.transform.FindChild("MOB/Guard1_Root/Guard1/Guard1 Pelvis/Guard1 Spine/Guard1 Spine1/Guard1 Neck/Guard1 R Clavicle/Guard1 R UpperArm");
		Transform rightForeArm = iGo.transform.FindChild("MOB/Guard1_Root/Guard1/Guard1 Pelvis/Guard1 Spine/Guard1 Spine1/Guard1 Neck/Guard1 R Clavicle/Guard1 R UpperArm/Guard1 R Forearm");
		Transform rightHand = iGo.transform.FindChild("MOB/Guard1_Root/Guard1/Guard1 Pelvis/Guard1 Spine/Guard1 Spine1/Guard1 Neck/Guard1 R Clavicle/Guard1 R UpperArm/Guard1 R Forearm/Guard1 R Hand");
		
		Transform leftThigh = iGo.transform.FindChild("MOB/Guard1_Root/Guard1/Guard1 Pelvis/Guard1 Spine/Guard1 L Thigh");
		Transform leftCalf = iGo.transform.FindChild("MOB/Guard1_Root/Guard1/Guard1 Pelvis/Guard1 Spine/Guard1 L Thigh/Guard1 L Calf");
		Transform leftFoot = iGo.transform.FindChild("MOB/Guard1_Root/Guard1/Guard1 Pelvis/Guard1 Spine/Guard1 L Thigh/Guard1 L Calf/Guard1 L Foot");
		Transform leftToe0 = iGo.transform.FindChild("MOB/Guard1_Root/Guard1/Guard1 Pelvis/Guard1 Spine/Guard1 L Thigh/Guard1 L Calf/Guard1 L Foot/Guard1 L Toe0");
		Transform rightThigh = iGo.transform.FindChild("MOB/Guard1_Root/Guard1/Guard1 Pelvis/Guard1 Spine/Guard1 R Thigh");
		Transform rightCalf = iGo.transform.FindChild("MOB/Guard1_Root/Guard1/Guard1 Pelvis/Guard1 Spine/Guard1 R Thigh/Guard1 R Calf");
		Transform rightFoot = iGo.transform.FindChild("MOB/Guard1_Root/Guard1/Guard1 Pelvis/Guard1 Spine/Guard1 R Thigh/Guard1 R Calf/Guard1 R Foot");
		Transform rightToe0 = iGo.transform.FindChild("MOB/Guard1_Root/Guard1/Guard1 Pelvis/Guard1 Spine/Guard1 R Thigh/Guard1 R Calf/Guard1 R Foot/Guard1 R Toe0");
		
		// Each segment runs from a bone to its child, with a radius and count per segment; the
		// counts add up to 16 items in all: 6 for the spine and head, 4 for the arms and 6 for the
		// legs.
		FillPart (pelvis.position, spine.position, 0.3f, 2, prefabData.Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
		FillPart (spine.position, spine1.position, 0.3f, 2, prefabData.Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
		FillPart (spine1.position, neck.position, 0.1f, 1, prefabData.Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
		FillPart (neck.position, head.position, 0.2f, 1, prefabData.Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
		
		FillPart (leftUpArm.position, leftForeArm.position, 0.2f, 1, prefabData.Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
		FillPart (leftForeArm.position, leftHand.position, 0.2f, 1, prefabData.Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
		
		FillPart (RighUpArm.position, rightForeArm.position, 0.2f, 1, prefabData.Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
		FillPart (rightForeArm.position, rightHand.position, 0.2f, 1, prefabData.Id.ToString(System.Globalization.CultureInfo.InvariantCulture));

		FillPart (leftThigh.position, leftCalf.position, 0.2f, 1, prefabData.Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
		FillPart (leftCalf.position, leftFoot.position, 0.2f, 1, prefabData.Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
		FillPart (leftFoot.position, leftToe0.position, 0.2f, 1, prefabData.Id.ToString(System.Globalization.CultureInfo.InvariantCulture));

		FillPart (rightThigh.position, rightCalf.position, 0.2f, 1, prefabData.Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
		FillPart (rightCalf.position, rightFoot.position, 0.2f, 1, prefabData.Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
		FillPart (rightFoot.position, rightToe0.position, 0.2f, 1, prefabData.Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}
	
	/// <summary>
	/// Once an entry's countdown expires, the target's renderers are hidden after a short delay and
	/// its skeleton is filled with collectables at once.
	/// </summary>
	private void UpdateListReplaceForCollect()
	{
		if (AnimationDict[cinematicManager.CinematicInsideId].ListCinematicReplaceForCollectObject.Count <= 0)
		{
			return;
		}
		
		for (int i = 0; i < AnimationDict[cinematicManager.CinematicInsideId].ListCinematicReplaceForCollectObject.Count; i++)
		{
			CinematicReplaceForCollectObject cinematicReplaceForCollectObject = AnimationDict[cinematicManager.CinematicInsideId].ListCinematicReplaceForCollectObject [i];
			if (cinematicReplaceForCollectObject.TimeOffset > 0)
			{
				cinematicReplaceForCollectObject.TimeOffset -= Time.deltaTime;
				if (cinematicReplaceForCollectObject.TimeOffset <= 0)
				{
					
					GameObject targetObject = SearchCinematicGameObject(cinematicReplaceForCollectObject.Target);

					if (targetObject != null)
					{
						// Collectables appear at once, while the renderers are hidden only 0.2
						// seconds later.
						cinematicManager.StartCoroutine (HideRenderers(targetObject));
						FillByPrefabs(targetObject, cinematicReplaceForCollectObject.PrefabName);
					}
				}
			}
			
			AnimationDict[cinematicManager.CinematicInsideId].ListCinematicReplaceForCollectObject[i] = cinematicReplaceForCollectObject;
		}
	}
	
	/// <summary>
	/// Removes the burning added in UpdateListEffect after duration seconds of scaled time; the
	/// null check also covers an object destroyed during the wait.
	/// </summary>
	IEnumerator StopEffectBurning(float duration, PlayerEffectPoints playerEffectPoints)
	{
		yield return new WaitForSeconds(duration);
		if (playerEffectPoints != null)
		{
			playerEffectPoints.RemoveBurning();
		}
	}
	
	/// <summary>
	/// Counts down the manager's MainAnimationDelay, then starts the camera animation whenever it
	/// is not playing, so the camera animation restarts each time it ends while this animation
	/// stays current.
	/// </summary>
	public void UpdateCameraAnimation()
	{
		if (AnimationDict[cinematicManager.CinematicInsideId].CameraAnimation != null)
		{
			if (cinematicManager.MainAnimationDelay > 0)
			{
				cinematicManager.MainAnimationDelay -= Time.deltaTime;
			}
			string cinematicCameraAnimation = AnimationDict[cinematicManager.CinematicInsideId].CameraAnimation;
			if (cinematicManager.MainAnimationDelay <= 0 &&!cinematicManager.cameraController.isPlaying(cinematicCameraAnimation))
			{
				cinematicManager.PlayCameraAnimation(cinematicCameraAnimation, 1.0f);	
			}
		}
	}
	
	/// <summary>
	/// Returns the time-scale reduction for this frame, and 1 when the round has no animation for
	/// the current CinematicInsideId.
	/// </summary>
	public float Update()
	{
		if (!AnimationDict.ContainsKey(cinematicManager.CinematicInsideId))
		{
			return 1;
		}
		// All timed lists are advanced every frame, before any QTE logic can switch to another
		// animation.
		UpdateListPlaceObj();
		UpdateListHideObj();
		UpdateListLinkObj();
		UpdateListAnimateObj();
		UpdateListEvent();
		UpdateListEffect();
		UpdateListSetPosition();
		UpdateListBlackScreen();
		
		
				
		// The active QTE gets scaled deltaTime.
		if (qte != null)
		{
			qte.Update( Time.deltaTime );
		}
		
		UpdateCameraAnimation();
		
		UpdateListReplaceForCollect();
		
		// QTEs are handled only while the player animator is still in this animation's state,
		// which is named as the cinematic name, a dot and the animation name; once that state has
		// ended, the else branch moves on.
		if (AnimationDict[cinematicManager.CinematicInsideId].ListQTE.Count > 0)
		{
			string currentAnimation = cinematicManager.CinematicName + "." + AnimationDict[cinematicManager.CinematicInsideId].Name;
			if (cinematicManager.isPlayingAnimation(cinematicManager.PlayerAnimator, currentAnimation))
			{
				for (int i = 0; i < AnimationDict[cinematicManager.CinematicInsideId].ListQTE.Count; i++)
				{
					CinematicQTE cinematicQTE;
					// A slide QTE in progress does not create a popup; it waits up to its Duration
					// for isReaction to become true, with time reduced meanwhile.
					if (AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].isSlide)
					{
						if (AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].inProcess)
						{
							// IdleStay is loaded only when 0 or below, so a countdown already
							// running is never restarted.
							if (IdleStay <= 0)
							{
								IdleStay = AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].Duration;
							}
							reduceTimeScale  = 1.0f - AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].TimeScale;
							isWaitForReaction = true;
							if (IdleStay > 0)
							{
								IdleStay -= Time.deltaTime;
								
                                // Returns early every frame while no reaction has come and time is
                                // left; the steps below run once, on the reaction or on timeout.
                                if (!isReaction && IdleStay > 0)
								 return reduceTimeScale;
							}
							
							cinematicQTE = AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i];
							cinematicQTE.inProcess = false;
							cinematicQTE.isDone = true;
							AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i] = cinematicQTE;
							reduceTimeScale  = 0.0f;
							
							// The default next animation is the one from GetNextAnimation; a
							// random success or fail name replaces it when that array is set.
							string animationString = AnimationDict[cinematicManager.CinematicInsideId].GetNextAnimation();
							
							if (isReaction)
							{
								if (AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].SuccessAnimationName != null)
								{
								int iSelect = UnityEngine.Random.Range(0, AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].SuccessAnimationName.Length);
								animationString = AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].SuccessAnimationName[iSelect];
								}
							}
							else
							{
								if (AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].FailAnimationName != null)
								{
								int iSelect = UnityEngine.Random.Range(0, AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].FailAnimationName.Length);
								animationString = AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].FailAnimationName[iSelect];
								}
							}
							
							// "[EXIT]" records this animation as the one to leave after and stores
							// its Win value, then returns without switching animation.
							if (animationString == "[EXIT]")
							{
								cinematicManager.ExitAfterAnimation = AnimationDict[cinematicManager.CinematicInsideId].Name;
								cinematicManager.WinState = AnimationDict[cinematicManager.CinematicInsideId].Win;
								isWaitForReaction = false;
								isReaction = false;
								return reduceTimeScale;
							}
							else if (animationString != null)
							{
								// After the switch, CinematicInsideId points to another animation,
								// so the remaining loop iterations index that animation's QTE
								// list.
								cinematicManager.SetCinematicInsideId(cinematicManager.ActionDict[animationString]);
							}
							isWaitForReaction = false;
							isReaction = false;
							continue;
						}
					}
					
					// A non-slide QTE starts only when no other QTE is waiting for a reaction.
					if (!isWaitForReaction)
					{
					
					if (!AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].inProcess)
					{
						if (!AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].isDone)
						{
							cinematicQTE = AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i];
							// The start delay counts in real time by undoing the time scale, as
							// audio effects do.
							cinematicQTE.TimeOffset -= Time.deltaTime / Time.timeScale;
							AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i] = cinematicQTE;
							if (AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].TimeOffset <= 0)
							{
								//set down the timescale, open popup
								cinematicQTE = AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i];
								cinematicQTE.inProcess = true;
								AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i] = cinematicQTE;
							
								// With no Targets, an "Arrow" QTE gets Duration multiplied by
								// TimeScale, and any other name gets a cloud QTE centred on the
								// screen with a size of one fifth of the screen height.
								if (AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].Targets == null || AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].Targets.Length == 0)
								{
									if (AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].Name == "Arrow")
									{
										qte = new ArrowQTE(cinematicQTE.Duration * cinematicQTE.TimeScale, cinematicQTE.Direction);
									}
									else
									{
										qte = new CloudQTE( new Vector2(Screen.width*0.5f,Screen.height*0.5f), 1, Screen.height*0.2f, AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].Duration );
									}
								}
								else
								{
									GameObject[] targetObjects = new GameObject[AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].Targets.Length];
									for (int j = 0; j < AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].Targets.Length; j++)
									{
										// Each Targets value is an index into the manager's
										// QTETargetList.
										targetObjects[j] = (cinematicManager.QTETargetList[AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].Targets[j]]);
									}	
									qte = new CloudQTE( targetObjects, AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].Duration );
								}
								isWaitForReaction = true;
								reduceTimeScale  = 1.0f - AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].TimeScale;
							}
							// Skips the result check for a QTE that is still counting down or has
							// just started.
							continue;
						}
					}
					}
					
					// BaseQTE.Done and Result are static, set elsewhere; Done is cleared here so
					// that one result is used only once.
					if (BaseQTE.Done)
					{
						if (AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].inProcess)
						{
							//trigger event won / lost
							cinematicQTE = AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i];
							cinematicQTE.inProcess = false;
							cinematicQTE.isDone = true;
							AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i] = cinematicQTE;
							reduceTimeScale  = 0.0f;
							BaseQTE.Done = false;
							
							isWaitForReaction = false;
							
							string path = AnimationDict[cinematicManager.CinematicInsideId].GetNextAnimation();
							// Done and Result are static, so the result checked here is the last
							// one reported by any QTE.
							if(BaseQTE.Result)
							{
								if(AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].SuccessAnimationName != null)
								{
									int iSelect = UnityEngine.Random.Range(0, AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].SuccessAnimationName.Length);
									path = AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].SuccessAnimationName[iSelect];
								}
							}
							else
							{
								if (AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].FailAnimationName != null)
								{
									int iSelect = UnityEngine.Random.Range(0, AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].FailAnimationName.Length);
									path = AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i].FailAnimationName[iSelect];
								}
							}
							
							// The QTE is closed and cleared before any switch of animation, so the
							// next QTE starts from a null qte.
							qte.Close();
							qte = null; 

							if (path != null)
							{
								if (path == "[EXIT]")
								{
									cinematicManager.ExitAfterAnimation = AnimationDict[cinematicManager.CinematicInsideId].Name;
									cinematicManager.WinState = AnimationDict[cinematicManager.CinematicInsideId].Win;

									return reduceTimeScale;
								}
								else
								{
									// A non-exit path clears any pending exit before switching
									// animation.
									cinematicManager.ExitAfterAnimation = string.Empty;
									
									cinematicManager.SetCinematicInsideId(cinematicManager.ActionDict[path]);
								}
							}
						}
					}
				}
			}
		}
		else
		{
			// When an exit is already pending, nothing advances, and the current reduction is
			// returned every frame.
			if (cinematicManager.ExitAfterAnimation != string.Empty)
			{
				return reduceTimeScale;
			}
			else
			{
				// Damage entries of the finished animation are added to the manager's DamageList,
				// and entries already in it are skipped.
				if (AnimationDict[cinematicManager.CinematicInsideId].ListDamage != null &&
					AnimationDict[cinematicManager.CinematicInsideId].ListDamage.Count > 0)
				{
					for (int i = 0; i < AnimationDict[cinematicManager.CinematicInsideId].ListDamage.Count; i++)
					{
						if (!cinematicManager.DamageList.Contains(AnimationDict[cinematicManager.CinematicInsideId].ListDamage[i]))
						{
							cinematicManager.DamageList.Add(AnimationDict[cinematicManager.CinematicInsideId].ListDamage[i]);	
						}
					}
				}
				
				string path = AnimationDict[cinematicManager.CinematicInsideId].GetNextAnimation();
				// NextRoundId is read before the switch, so it comes from the finished animation
				// and not from the new one.
				int id = AnimationDict[cinematicManager.CinematicInsideId].NextRoundId;
				if (path != null)
				{
					if (path == "[EXIT]")
					{
						cinematicManager.ExitAfterAnimation = AnimationDict[cinematicManager.CinematicInsideId].Name;
						cinematicManager.WinState = AnimationDict[cinematicManager.CinematicInsideId].Win;

						return reduceTimeScale;
					}
					else
					{
						cinematicManager.SetCinematicInsideId(cinematicManager.ActionDict[path]);
					}
				}
				// CurrentRound is set even when the path is null and no new animation was chosen.
				cinematicManager.CurrentRound = id;	
			}
		}
		// Returns 0 after a QTE has ended, or the last reduction still stored.
		return reduceTimeScale;
	}
	
	/// <summary>
	/// Restores the QTEs of the current animation only: it clears the done, slide and forced-result
	/// flags and reloads each start delay from TimeOffsetStart.
	/// </summary>
	public void Reset()
	{
		CinematicQTE cinematicQTE;
		// Throws KeyNotFoundException if the round has no animation for the current
		// CinematicInsideId, because, unlike Update, there is no ContainsKey check.
		for (int i = 0; i < AnimationDict[cinematicManager.CinematicInsideId].ListQTE.Count; i++)
		{
			cinematicQTE = AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i];
			cinematicQTE.isDone = false; 
			cinematicQTE.isSlide = false; 
			cinematicQTE.isSuccessForce = false; 
			cinematicQTE.isFailForce = false; 
			cinematicQTE.TimeOffset = cinematicQTE.TimeOffsetStart;
			AnimationDict[cinematicManager.CinematicInsideId].ListQTE[i] = cinematicQTE;
		}
	}
}
