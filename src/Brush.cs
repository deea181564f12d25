/*
 * Rocks the brush view back and forth while it is dragged, playing a brush sound at each swing,
 * then eases it back to zero rotation on drop.
 */
using DG.Tweening;
using CalviLioKit;
using UnityEngine;

public class Brush : MonoBehaviour, IWhileDragAndDropEvents
{
	public Transform View;

	public Vector3 startRotation;

	public Vector3 endRotation;

	private Tween rotateTween;

	public void OnDrag()
	{
		if (this.rotateTween != null)
		{
			this.rotateTween.Kill(false);
		}
		// Snapping to the start angle first makes every drag's swing begin from the same pose.
		this.View.localRotation = Quaternion.Euler(this.startRotation);
		// A loop count of -1 with Yoyo repeats forever, and OnStepComplete fires once per
		// 0.4-second half-swing.
		this.rotateTween = this.View.DOLocalRotate(this.endRotation, 0.4f, RotateMode.Fast).SetEase(Ease.InOutExpo).SetLoops(-1, LoopType.Yoyo).OnStepComplete(this.PlayBrushSound);
	}

	public void OnDrop(bool isCaptured)
	{
		if (this.rotateTween != null)
		{
			this.rotateTween.Kill(false);
		}
		this.rotateTween = this.View.DOLocalRotate(Vector3.zero, 0.2f, RotateMode.Fast).SetEase(Ease.OutQuad);
	}

	private void PlayBrushSound()
	{
		Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.hairBrush);
	}
}
