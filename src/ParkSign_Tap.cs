/*
 * A park sign that spins two full turns on tap, with a sound and tap particles, and ignores taps
 * until the spin finishes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using CalviLioKit;

public class ParkSign_Tap : MonoBehaviour, IPointerClickHandler {

	public GameObject touchDetector;
	public Transform signView;
	private bool isBusy;

	 public void OnPointerClick(PointerEventData eventData)
	{
		if (isBusy)
		{
			return;
		}

		isBusy = true;

		GameManager.instance.soundKit.PlayClip(SceneSound.instance.onTapBallonsAndSign, SoundKitChannel.SFX_CHANNEL);

		// FastBeyond360 makes the -720 degree target turn fully instead of taking the shortest
		// path, which would be no rotation at all.
		signView.DOLocalRotate(new Vector3(0, -720, 0), 1.0f, RotateMode.FastBeyond360).SetEase(Ease.OutQuint).OnComplete(()=>
		{ 
			isBusy = false;
		});

		EffectsController.instance.ShowTapParticles(eventData.position);
	}



}
