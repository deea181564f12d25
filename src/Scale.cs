/*
 * A weighing scale. When an item is stored on it, the needle rotates by 180 degrees times the
 * item's weight, and the tray and the item's view sink by 0.07. On release, the needle bounces
 * back, the tray rises, and the item view snaps back.
 */
using UnityEngine;
using DG.Tweening;

public class Scale : MonoBehaviour, IReceiverStorableEvents {

	public Transform scaleHand;
	public Transform scaleTray;

	private Vector3 fullScaleRotation, emptyScaleRotation;

	DG.Tweening.Tween interactableTween;

	void Awake()
	{
		emptyScaleRotation = new Vector3(-35, -180, -125);
		fullScaleRotation = emptyScaleRotation;
		scaleHand.localRotation = Quaternion.Euler(emptyScaleRotation);
		scaleTray.localPosition = new Vector3(0, 0, 0);
	}

	#region IReceiverStorableEvents implementation
	public void OnStoredInteractable (Interactable interactable)
	{
		//reads weight if it has
		float weight = 0.5f;
		if (interactable.GetComponent<InteractableWeight>() != null)
			weight = interactable.GetComponent<InteractableWeight>().weight;

		fullScaleRotation = emptyScaleRotation + new Vector3(0, 0, 180 * weight);
		scaleHand.DOLocalRotate(fullScaleRotation, 0.5f).SetEase(Ease.OutBack).SetDelay(0.1f);
		scaleTray.DOLocalMoveY(-0.07f, 0.5f).SetEase(Ease.OutBack).SetDelay(0.1f);

		interactableTween = interactable.view.transform.DOLocalMoveY(-0.07f, 0.5f).SetEase(Ease.OutBack).SetDelay(0.1f);

		GameManager.instance.soundKit.PlayClip(SceneSound.instance.onScale);
	}

	public void OnReleasedInteractable (Interactable interactable)
	{
		// interactableTween keeps the last stored item's tween, so once anything has been weighed
		// this branch runs on every release and zeroes the released item's view position.
		if (interactableTween != null)
		{
			interactableTween.Kill();
			interactable.view.transform.localPosition = Vector3.zero;
		}

		scaleHand.DOLocalRotate(emptyScaleRotation, 0.9f).SetEase(Ease.OutBounce);
		scaleTray.DOLocalMoveY(0, 0.5f).SetEase(Ease.OutBack);
	}
    #endregion
}
