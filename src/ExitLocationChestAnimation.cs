/*
 * Plays the end-of-location reward: stars appear on a progress bar, fly into one of three chests
 * chosen by the star count, and the chest then shakes with a burst effect before the HUD is told
 * the reward animation has ended. PrepareAnimation must run first to pick the chest and aim the
 * star tweens. Counters track progress, and each stage starts when its counter reaches the star
 * count. The tween group picks what a star plays: 0 to appear, 1 to fly, 2 to shift right.
 */
using UnityEngine;

public class ExitLocationChestAnimation : MonoBehaviour
{

	[System.Serializable]
	public class Chest
	{
		public UISprite chest;
		public UISprite[] scoreStars;
	}
	
	[System.Serializable]
	public class ScoreStarContainer
	{
		public UIWidget container; //One Star
		public UISprite star;
		public UIPlayTween playTween;
		public Transform startPosition;
		public Transform finishPosition;
		public ExitLocationScoreStar horisontalAnim;
		public TweenPosition verticalAnim;
	}
	public ExitLocationHUD exitLocationHUD;
	public UIWidget animationRoot;
	public Chest[] chests;
	public ScoreStarContainer[] stars;
	public UIWidget destroyObj;
	public UISprite treasure;
	
	private int _starsCount = 0;
	private int _starsShown = 0;
	private int _starsMoved = 0;
	private int _starsLeftBorder = 0;

	private Chest _targetChest;

	private GameObject _destroyAnimObj;
	
	private void Reset()
	{
		_starsCount = 0;
		_starsShown = 0;
		_starsMoved = 0;
		_starsLeftBorder = 0;
	}
	
	public void PrepareAnimation(int starsCount)
	{
		Reset ();
		// Counts outside 1 to 3 leave the counters at zero and keep any chest chosen earlier.
		if (starsCount <= 0 || starsCount > 3)
			return;
		
		_starsCount = starsCount;
		
		_targetChest = chests[_starsCount - 1];
		
		RSNGUITools.SetActive(_targetChest.chest.gameObject,true);
		RSNGUITools.SetActive(treasure.gameObject, false);
		//Strart Position of chest scorestars
		for (int i = 0; i < _targetChest.scoreStars.Length; i++)
		{
			// The destination adds the chest star's local position to its parent's, so a star at
			// 20,0 under a parent at 100,50 is aimed at 120,50.
			Vector3 updatePosition = _targetChest.scoreStars[i].transform.parent.localPosition + _targetChest.scoreStars[i].transform.localPosition;
			
			stars[i].finishPosition = _targetChest.scoreStars[i].transform;


			// Horizontal and vertical motion use separate tweens, and each is reset to the start
			// position before it is aimed at the destination.
			stars[i].horisontalAnim.from.transform.localPosition = new Vector3(stars[i].startPosition.localPosition.x, 0, 0);
			stars[i].horisontalAnim.from.from = new Vector3(stars[i].startPosition.localPosition.x, 0, 0);
			stars[i].horisontalAnim.to.to = new Vector3(updatePosition.x, 0, 0);

			stars[i].verticalAnim.transform.localPosition = new Vector3(0, stars[i].startPosition.localPosition.y, 0);
			stars[i].verticalAnim.from = new Vector3(0, stars[i].startPosition.localPosition.y, 0);
			stars[i].verticalAnim.to = new Vector3(0, updatePosition.y, 0);
			
		}
	}
	
	private void StartStarMoveAnimation()
	{
		bool needPlaySound = false;
		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].playTween.tweenGroup = 1;
			stars[i].playTween.Play(true);
			// The fly sound plays once, for the first star whose tween object is active.
			if (!needPlaySound && stars[i].playTween.gameObject.activeInHierarchy)
			{
				needPlaySound = true;
				PlaySoundOnStartMove();
			}
		}
	}
	
	private void StartChestMoveAnimation()
	{
		AudioManager.Play("InterfaceAudioExitLocationChest");
		
		string soundName = string.Empty;
		
		// Three, two and one stars select the gold, silver and bronze voice lines.
		switch (_starsCount)
		{
		case 3:
			soundName = "InterfaceAudioReword_Male_Gold";
			break;
		case 2:
			soundName = "InterfaceAudioReward_Male_Silver";
			break;
		case 1:
			soundName = "InterfaceAudioReword_Male_Bronze";
			break;
		}
		AudioManager.Play(soundName);
		
		// A copy of destroyObj is spawned under the chest and kept, so SkipAnimationReward can
		// stop it.
		_destroyAnimObj = NGUITools.AddChild(_targetChest.chest.gameObject,destroyObj.gameObject);
		RSNGUITools.SetActive(_destroyAnimObj, true);
		ActiveAnimation.Play(_destroyAnimObj.GetComponent<Animation>(), "ExitWindowGetReward",AnimationOrTween.Direction.Forward,AnimationOrTween.EnableCondition.DoNothing,AnimationOrTween.DisableCondition.DisableAfterForward,false);
		string ChestShaker = evbenia.plugins.DeviceInfo.Get.IsMobile? "ExitWindowChestShak@phone" : "ExitWindowChestShake";
		ActiveAnimation.Play(_targetChest.chest.GetComponent<Animation>(), ChestShaker,AnimationOrTween.Direction.Forward,AnimationOrTween.EnableCondition.DoNothing,AnimationOrTween.DisableCondition.DoNotDisable,false);
	}
	
	public void StartAnimForStarOnProgressBar(int starId)
	{
		AudioManager.Play("InterfaceAudioExitLocationMedalShow");
		RSNGUITools.SetActive(stars[starId].container.gameObject,true);
		stars[starId].playTween.tweenGroup = 0;
		stars[starId].playTween.Play(true);
	}
	
	private void StarCoinShowAnimationFinish()
	{
		_starsShown++;
		if (_starsCount == _starsShown)
		{
			StartStarMoveAnimation();
		}
		
	}
	
	public void StarCoinMoveAnimationFinish()
	{
		// The clamp keeps extra callbacks from indexing past the chest's stars. Each call reveals
		// the next chest star and hides the matching flying star, in order.
		_starsMoved = Mathf.Min(_starsMoved + 1, _targetChest.scoreStars.Length);
		RSNGUITools.SetActive(_targetChest.scoreStars[_starsMoved - 1].gameObject, true);
		RSNGUITools.SetActive(stars[_starsMoved - 1].container.gameObject, false);
		if (_starsCount == _starsMoved)
		{
			StartChestMoveAnimation();
		}
	}
	
	public void StarMoveRight()
	{
		stars[_starsLeftBorder].playTween.tweenGroup = 2;
		stars[_starsLeftBorder].playTween.Play(true);	
		// Each call shifts the next star in array order, starting from the left.
		_starsLeftBorder++;
	}

	public void ShowTreasure()
	{
		RSNGUITools.SetActive(treasure.gameObject,true);
		for (int i = 0; i < _targetChest.scoreStars.Length; i++)
		{
			RSNGUITools.SetActive(_targetChest.scoreStars[i].gameObject, false);
		}
	}
	
	public void ChestAnimationFinished()
	{
		exitLocationHUD.EndRewardAnimation ();
		RSNGUITools.SetActive(gameObject,false);
	}
	
	public void PlaySoundOnStartMove(){
		AudioManager.Play("InterfaceAudioExitLocationMedalFly");
	}

	public void SkipAnimationReward()
	{
		// Stops running animations, hides the flying stars and ends the sequence; if no chest was
		// chosen, the sequence is not ended.
		if(_targetChest != null )
		{
			Animation chestAnim = _targetChest.chest.GetComponent<Animation>();
			if(chestAnim != null)
			{
				chestAnim.Stop();
			}
		}
		
		if ( _destroyAnimObj != null)
		{
			Animation destroyAnim = _destroyAnimObj.GetComponent<Animation>();
			if (destroyAnim != null)
			{
				destroyAnim.Stop();
			}
		}
		
		if (_targetChest != null )
		{
			for (int i = 0; i < _targetChest.scoreStars.Length; i++)
			{
				stars[i].container.gameObject.SetActive(false);
			}
			ChestAnimationFinished();
		}
	}
}
