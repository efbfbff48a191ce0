/*
 * Item-drop sprite. PlayAnimation stores the slot, tweens the parent from the given start x to the
 * slot's x and plays "ItemDropAnim". FinishAnimation reports the slot back to RunElementsDrop.
 */
using evbenia;

using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Core;

public class RunItemDrop : RunElementDrop {
	private int _index;
	
	public RunElementsDrop runElementsDrop;
	public TweenPosition itemTweenPosition;
	public Animation itemAnimation;
	
	public void PlayAnimation(float startPosition, int index) {
		_index = index;
		
		// The y cancels the grandparent's local y, matching how AddSprite places the clone.
		float currentY = -transform.parent.parent.localPosition.y;
		
		transform.parent.localPosition = new Vector3(CalcPosition(index), currentY, 0);
		itemTweenPosition.from = new Vector3(startPosition, currentY, 0);
		itemTweenPosition.to = new Vector3(CalcPosition(index), currentY, 0);
		
		itemTweenPosition.ResetToBeginning();
		itemTweenPosition.PlayForward();
		
		ActiveAnimation.Play(itemAnimation, "ItemDropAnim", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable, false);
	}
	
	public void FinishAnimation() {
		runElementsDrop.FinishAnimation(this, _index);
	}
	
	/// <summary>
	/// Relies on _index being set before the call. Slots 0 and 1 sit at the centre; higher slots
	/// sit one width apart, odd to the right and even to the left. Example: slot 2 gives -width,
	/// slot 3 gives +width, slot 4 gives -2 width.
	/// </summary>
	private float CalcPosition(int index) {
		float offsetFromCenter = self.width;
		
		int position = _index/2;
		
		if (position > 0) {
			position *= (index%2 == 1) ? 1 : -1;
			return offsetFromCenter*position;
		} else {
			return 0;
		}
	}
}
