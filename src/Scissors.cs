/*
 * While dragged, both scissor blades swing in an endless yoyo. On drop, everything snaps back to
 * its resting angles.
 */
using DG.Tweening;
using CalviLioKit;
using UnityEngine;

public class Scissors : MonoBehaviour, IWhileDragAndDropEvents
{
	public Transform Left;

	public Transform Right;

	public Transform View;

	private int stepCount;

	public void OnDrag()
	{
		this.View.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 40f));
		// Only the left blade reports step completions, and each 0.2-second half-swing counts
		// once.
		this.Left.DOLocalRotate(new Vector3(0f, 0f, -30f), 0.2f, RotateMode.Fast).SetEase(Ease.OutExpo).SetLoops(-1, LoopType.Yoyo).OnStepComplete(this.PlayScissorsSound);
		this.Right.DOLocalRotate(new Vector3(0f, 180f, -30f), 0.2f, RotateMode.Fast).SetEase(Ease.OutExpo).SetLoops(-1, LoopType.Yoyo);
	}

	public void OnDrop(bool isCaptured)
	{
		// Resetting the count means the first sound of the next drag comes after two steps.
		this.stepCount = 0;
		this.Left.DOKill(false);
		this.Right.DOKill(false);
		this.View.localRotation = Quaternion.Euler(new Vector3(30f, 0f, 40f));
		this.Left.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
		this.Right.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
	}

	private void PlayScissorsSound()
	{
		this.stepCount++;
		// The sound plays on every second step, at steps 2, 4, 6 and so on, which is once per
		// open-and-close cycle.
		if (this.stepCount % 2 == 0)
		{
			Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.scissors);
		}
	}
}
