/*
 * Animates a broom while it is dragged. The view turns to face front, the broom swings in an
 * endless yoyo tween, dust shows, and a sound plays at each end of the swing. Dropping turns the
 * view edge-on, kills the swing and hides the dust.
 */
using UnityEngine;
using DG.Tweening;

public class Broom_MoveOnDrag : MonoBehaviour, IWhileDragAndDropEvents {

    public Transform BroomView;
    public Transform BroomObj;

	public GameObject DustParticles;

	Tween broomTween;

	AudioSource broomSoundSource;

	public void OnDrag() {
		BroomView.DOLocalRotate(new Vector3(0, 0, 0), 0.2F, RotateMode.Fast).SetEase(Ease.OutQuint);
        BroomObj.transform.localRotation =  Quaternion.Euler(new Vector3(0, 0, -20));
		// The broom starts at -20 degrees and tweens to +20, so it swings through 40 degrees. Each
		// OnStepComplete marks one end of the swing.
		BroomObj.DOLocalRotate(new Vector3(0, 0, 20), 0.35F, RotateMode.Fast).SetEase(Ease.InOutQuint).SetLoops(-1, LoopType.Yoyo).OnStepComplete(() => {
        PlayBroomSound(); });

		DustParticles.SetActive(true);

	}

	public void OnDrop(bool isCaptured) {
		BroomView.DOLocalRotate(new Vector3(0, 90, 0), 0.2F, RotateMode.Fast).SetEase(Ease.OutQuint);
		// This stops the infinite yoyo loop. Without it the broom would keep swinging after the
		// drop.
		BroomObj.DOKill();
        BroomObj.transform.localRotation = Quaternion.identity;

		DustParticles.SetActive(false);
    }

	void PlayBroomSound()
	{
        broomSoundSource = CalviLioKit.Singleton<GameManager>.instance.soundKit.PlayClip(SceneSound.instance.DusterBroom, CalviLioKit.SoundKitChannel.SFX_CHANNEL);
        // The pitch falls between 0.8 and 1.2.
        broomSoundSource.pitch = Random.Range(80f, 120f) * 0.01f;
    }

	void Start()
	{
		DustParticles.SetActive(false);
	}
}
