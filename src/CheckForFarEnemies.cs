/*
 * Tracks enemies and tutorial zones entering a trigger on a child of the player, and each frame
 * chooses between two modes. While rage is active, it kills listed enemies and destroys registered
 * rage objects that lie within set distances of the player, measured only along local x. Otherwise
 * it finds the nearest registered object with abilities and asks the run-mode screen to show or
 * hide that object's usable abilities. Other components register targets through the Add and
 * Remove methods. Start must find the PlayerMotor before triggers and Update do anything.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using player;
 
public class CheckForFarEnemies : MonoBehaviour
{
	public string ActionButtonText;
	public Texture TextureAttack;
	public AttackState AttackByCrossbow;
	private bool automaticAttack = false;
	
	private PlayerMotor playerMotor;
	private float time;
	/// <summary>
	/// Filled through AddObjectWithAbilities; null or inactive entries are removed in place by
	/// GetNearestObjectWithAbilities.
	/// </summary>
	private List<CinematicScoreGestureActivator> _objectsWithAbilities;
	private RunModeScreen _runModeScreen;
	/// <summary>
	/// Filled through AddRageDestroyObject; destroyed entries are removed during the rage pass in
	/// Update.
	/// </summary>
	private List<RageDestroyable> _rageDestroyObjects;
	/// <summary>
	/// Both distances are copied from GameManager in Start and compared with the absolute
	/// difference in local x between the player and a target.
	/// </summary>
	private float _rageDestroyObjectDistance;
	private float _rageDestroyEnemyDistance;
	/// <summary>
	/// Set once a not-enough-mana or not-enough-rage notice has been shown, so ShowAbilities shows
	/// it only once; cleared when an enemyType 1 mob enters the trigger.
	/// </summary>
	private bool _isShowNotMana;
	/// <summary>
	/// When set, the elite-mob notice suppresses the not-enough notice in ShowAbilities.
	/// </summary>
	private bool _isShowNotKillMob;
	
	/// <summary>
	/// Static countdown in seconds shared by every instance; Update lowers it by deltaTime while it
	/// is positive and shows abilities only once it reaches zero or below.
	/// </summary>
	public static float TimeOutToShowAbility;

	private void Start()
	{
		GameManager gm = GameManager.Get;

		enemiesForKill = new List<BaseEnemyAI>();
		
		_rageDestroyObjectDistance = gm.RageDestroyObjectDistance;
		_rageDestroyEnemyDistance = gm.RageDestroyEnemyDistance;

		// The PlayerMotor is read from the parent object, so this component must sit on a child of
		// the player.
		GameObject dParent = transform.parent.gameObject;
		playerMotor = dParent.GetComponent<PlayerMotor>();

		_objectsWithAbilities = new List<CinematicScoreGestureActivator>();
		_rageDestroyObjects = new List<RageDestroyable>();
		
		// One instance, with the single parameter "true", is reused for every rage kill passed to
		// OnMOBKill.
		cinematicCallbackParams = new CinematicCallbackParams();
		cinematicCallbackParams.Params = new string[1];
		cinematicCallbackParams.Params[0] = "true";
	}

	private BaseEnemyAI gai;
	private NoTrick noTrick;
	private RunModeScreen runModeScreen;
	private void OnTriggerEnter(Collider collider)
	{
		// Triggers are ignored until Start has found the PlayerMotor.
		if (playerMotor == null)
			return;
		
		if (collider.gameObject.tag == "EnemyMOB")
		{
			gai = collider.gameObject.GetComponent<BaseEnemyAI>();
			// Enemies with Life of 0 or below are not added to the motor's enemy list.
			if (gai != null && gai.Life > 0)
			{
				playerMotor.Enemies.Add(gai);
			}
			
			// For enemyType 1, both notice flags are reset first; the not-kill notice is shown
			// only when the equipment check fails for this mob's data.
			if (gai.enemyType == 1)
			{
				_isShowNotMana = false;
				_isShowNotKillMob = false;
				if (PlayerEquipment.Get.IsNotKillEliteMob(gai.GetEnemyData()))
				{
					_isShowNotKillMob = true;
					
					string notice = LocalizationStorage.text("elite_mob.not_kill");
					
					RunModeScreen _runModeScreen = ScreenManager.Get.runModeScreen;
					if (_runModeScreen != null)
					{
						_runModeScreen.ShowTrickText(notice, 3, 0.5f, 0.3f);
					}
				}
			}
		}
		else if (collider.gameObject.name == "ColliderNoTrick")
		{
			noTrick = collider.gameObject.GetComponent<NoTrick>();
			if (noTrick != null)
			{
				string notice = LocalizationStorage.text("trick.not_buy") + " " + noTrick.AbilityName;
				runModeScreen = ScreenManager.Get.runModeScreen;
				if (runModeScreen != null)
				{
					runModeScreen.ShowTrickText(notice, 3, 0.5f, 0.3f);
				}
			}
		}
	}

	public void AddRageDestroyObject(RageDestroyable iRageDestroyable)
	{
		_rageDestroyObjects.Add(iRageDestroyable);
	}

	public void RemoveRageDestroyObject(RageDestroyable iRageDestroyable)
	{
		_rageDestroyObjects.Remove(iRageDestroyable);
	}
	
	public void AddObjectWithAbilities(CinematicScoreGestureActivator iCinematicScoreGestureActivator)
	{
		_objectsWithAbilities.Add(iCinematicScoreGestureActivator);
	}
	
	/// <summary>
	/// The display is hidden here once the last object is removed, because Update returns early on
	/// an empty list and would never hide it.
	/// </summary>
	public void RemoveObjectWithAbilities(CinematicScoreGestureActivator iCinematicScoreGestureActivator)
	{
		_objectsWithAbilities.Remove(iCinematicScoreGestureActivator);
		if (_objectsWithAbilities.Count == 0)
			HideAbilities();
	}
	
	/// <summary>
	/// Unlike OnTriggerEnter, this does not check Life, so dead enemies are removed as well.
	/// </summary>
	private void OnTriggerExit(Collider collider)
	{
		if (playerMotor != null)
			if (collider.gameObject.tag == "EnemyMOB")
			{
				gai = collider.gameObject.GetComponent<BaseEnemyAI>();
				playerMotor.Enemies.Remove(gai);
			}
	}
	
	private void ShowAbilities(List<AbilityData> abilities, bool showBigSprite, bool isBoss)
	{
		runModeScreen = ScreenManager.Get.runModeScreen;
		if (runModeScreen == null || PlayerLevelInfo.Get.IsRageActive || playerMotor.ModelView == PlayerMotor.ModelViewType.Eagle)
			return;
		
		// If _isShowNotMana is already set, an empty list falls through and is passed to
		// ShowAbilities on the screen.
		if (abilities.Count == 0 && !_isShowNotMana && !_isShowNotKillMob)
		{
			string notice = isBoss ? LocalizationStorage.text("rage.not_enough") : LocalizationStorage.text("mana.not_enough");
			runModeScreen.ShowTrickText(notice, 3, 0.5f, 1f);
			
			AudioManager.Play("CameraNoMana");
			_isShowNotMana = true;
			return;
		}
		
		if (runModeScreen != null)
		{
			runModeScreen.ShowAbilities(abilities, showBigSprite);
		}
	}

	private void HideAbilities()
	{
		runModeScreen = ScreenManager.Get.runModeScreen;
		if (runModeScreen != null)
		{
			runModeScreen.HideAbilities();
		}
	}

	private List<BaseEnemyAI> enemies;
	private List<BaseEnemyAI> enemiesForKill;
	private Vector3 enemyPosition;
	private CinematicCallbackParams cinematicCallbackParams;
	
	private Vector3 objectPosition;
	private MazeObjTracker nearestObject;
	private CinematicScoreGestureActivator cinematicScoreGestureActivator;
	private List<int> abilityIds;
	private List<AbilityData> abilitiesForUse;
	private void Update()
	{
		if (PlayerMotor.isCinematic)
			return;
		
		if (playerMotor == null)
			return;
			
		if (PlayerLevelInfo.Get.IsRageActive)
		{
			// The player and every target are compared only by the x component of
			// InverseTransformDirection applied to their world positions.
			Vector3 playerForward = playerMotor.transform.InverseTransformDirection(playerMotor.transform.position);
			enemies = playerMotor.Enemies;
			enemiesForKill.Clear();

			for (int i = 0; i < enemies.Count; i++)
			{
				// Unity's bool conversion is false for destroyed objects; each one is removed in
				// place and i is stepped back so the next entry is not skipped.
				if (!enemies[i])
				{
						enemies.RemoveAt(i);
						i--;
						continue;
				}
					
					enemyPosition = playerMotor.transform.InverseTransformDirection(enemies[i].transform.position);
					float distance = Mathf.Abs(playerForward.x - enemyPosition.x);
					if (distance < _rageDestroyEnemyDistance)
					{
					enemiesForKill.Add(enemies[i]);
				}
			}
			
			// Kills run only after the scan, over the separate enemiesForKill list.
			for (int i = 0; i < enemiesForKill.Count; i++)
			{
					enemiesForKill[i].Kill(PlayerDamageType.Sword);
					enemiesForKill[i].OnMOBKill(cinematicCallbackParams);
			}
			
			List<RageDestroyable> destroyObjects = new List<RageDestroyable>();
			for (int i = 0; i < _rageDestroyObjects.Count; i++)
			{
				if (!_rageDestroyObjects[i])
				{
					_rageDestroyObjects.RemoveAt(i);
					i--;
					continue;
				}
				
				objectPosition = playerMotor.transform.InverseTransformDirection(_rageDestroyObjects[i].transform.position);
				float distance = Mathf.Abs(playerForward.x - objectPosition.x);
				if (distance < _rageDestroyObjectDistance)
				{
					destroyObjects.Add(_rageDestroyObjects[i]);
				}
			}
			
			for (int i = 0; i < destroyObjects.Count; i++)
			{
				destroyObjects[i].RageDestroy();
			}
			
			HideAbilities();
		}
		else
		{
			// With no registered objects nothing is hidden here; RemoveObjectWithAbilities handles
			// that case.
			if (_objectsWithAbilities.Count == 0)
				return;
			
			if (TimeOutToShowAbility > 0)
				TimeOutToShowAbility -= Time.deltaTime;
			
			nearestObject = GetNearestObjectWithAbilities();
			// For example, with the timeout at 0.5 and 60 fps, abilities appear after about 30
			// frames; until then the else branch hides them every frame.
			if (nearestObject != null && TimeOutToShowAbility <= 0)
			{
				// Copies the ids so CheckAbilityListFortutorial can remove entries without
				// changing MObj.AbilityIds.
				abilityIds = new List<int>(nearestObject.MObj.AbilityIds);
				if (nearestObject.MObj.go != null)
				{
					cinematicScoreGestureActivator = nearestObject.MObj.go.GetComponentInChildren<CinematicScoreGestureActivator>();
					// Any ReadyForAbilityShow value other than 0 leaves the current display
					// unchanged.
					if (cinematicScoreGestureActivator != null && cinematicScoreGestureActivator.ReadyForAbilityShow == 0)
					{
						abilityIds = CheckAbilityListFortutorial(abilityIds, cinematicScoreGestureActivator.TutorialForceAbilityId);
						abilitiesForUse =
							PlayerAbilities.GetAbilitiesForUseByIds(abilityIds,
								cinematicScoreGestureActivator.TutorialForceAbilityId > 0);

						// The big sprite is requested only when the player is inside the activator
						// and exactly one ability is usable.
						ShowAbilities(abilitiesForUse,
							cinematicScoreGestureActivator.isPlayerInside && abilitiesForUse.Count == 1, nearestObject.MObj.isBoss);
					}
				}
			}
			else
			{
				HideAbilities();
			}
		}
	}

	/// <summary>
	/// When a forced id is set and present, every other id is removed in place; for example, [3, 7,
	/// 9] with forced id 7 becomes [7]. If the id is 0 or absent, the list comes back unchanged.
	/// </summary>
	private List<int> CheckAbilityListFortutorial(List<int> abilityIds, int iTutorialForceAbilityId)
	{
		if (iTutorialForceAbilityId > 0 && abilityIds.Contains(iTutorialForceAbilityId))
		{
			for (int i = 0; i < abilityIds.Count; i++)
			{
				if (abilityIds[i] != iTutorialForceAbilityId)
				{
					abilityIds.RemoveAt(i);
					i--;
				}
			}
		}
		return abilityIds;
	}
	
	/// <summary>
	/// Returns the registered object nearest to the player by local-x distance. Its MazeObjTracker
	/// comes from the activator's own object or, failing that, from its grandparent. Trackers with
	/// no MObj or with IsHideAbility set are skipped. On ties the earlier entry wins, because only
	/// a strictly smaller distance replaces it.
	/// </summary>
	private MazeObjTracker GetNearestObjectWithAbilities()
	{
		Vector3 playerForward = playerMotor.transform.InverseTransformDirection(playerMotor.transform.position);
		MazeObjTracker nearestObject = null;
		float nearestDistance = 0;
		MazeObjTracker newObject;
		for (var i = 0; i < _objectsWithAbilities.Count; i++)
		{
			if (_objectsWithAbilities[i] == null || !_objectsWithAbilities[i].gameObject.activeInHierarchy)
			{
				_objectsWithAbilities.RemoveAt(i);
				--i;
				continue;
			}
			
			GameObject obj = _objectsWithAbilities[i].gameObject;
			newObject = obj.GetComponent<MazeObjTracker>();
			if (newObject == null)
			{
				newObject = obj.transform.parent.parent.GetComponent<MazeObjTracker>();
			}
			
			if (newObject == null || newObject.MObj == null || newObject.MObj.IsHideAbility)
				continue;
				
			Vector3 objectPosition = playerMotor.transform.InverseTransformDirection(obj.transform.position);
			float distance = Mathf.Abs(playerForward.x - objectPosition.x);
			if (nearestObject != null)
			{
				if (distance < nearestDistance)
				{
					nearestObject = newObject;
					nearestDistance = distance;
				}
			}
			else
			{
				nearestObject = newObject;
				nearestDistance = distance;
			}
		}
		
		return nearestObject;
	}
}
