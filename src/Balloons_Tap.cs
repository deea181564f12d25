/*
 * A balloon decoration that sways idly and, when tapped, squashes, spins two full turns and shows
 * tap particles, ignoring further taps until the spin ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using CalviLioKit;

public class Balloons_Tap : MonoBehaviour, IPointerClickHandler {

	public GameObject touchDetector;
	public Transform View;

	private bool isBusy;
	private float timing = 0;

	void Update()
	{
		if (!isBusy)
		{
			timing += Time.deltaTime;
			// The sway is ±10 degrees around Y. timing resets to 0 when the spin ends, so the sway
			// restarts from sin(0) = 0, which matches the -720 degree end rotation.
			float sin = Mathf.Sin(timing);
			View.localRotation = Quaternion.Euler(new Vector3(0f, sin * 10f, 0));
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (isBusy)
		{
			return;
		}

		isBusy = true;

		GameManager.instance.soundKit.PlayClip(SceneSound.instance.onTapBallonsAndSign, SoundKitChannel.SFX_CHANNEL);

		View.transform.localScale = new Vector3(1.2f, 0.8f, 1.2f);
		View.DOScale(Vector3.one, 1f).SetEase(Ease.OutElastic);

		View.DOLocalRotate(new Vector3(0, -720, 0), 1.0f, RotateMode.FastBeyond360).SetEase(Ease.OutQuint).OnComplete(()=>
		{ 
			timing = 0;
			isBusy = false;
		});

		EffectsController.instance.ShowTapParticles(eventData.position);
	}



}
