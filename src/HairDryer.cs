/*
 * While dragged, the hair dryer view slides out along local X, straightens, shows particles and
 * plays a looping dryer sound. On drop it slides back to a tilted resting pose and the sound
 * stops.
 */
using DG.Tweening;
using CalviLioKit;
using UnityEngine;

public class HairDryer : MonoBehaviour, IWhileDragAndDropEvents
{
	public Transform View;

	public GameObject Particles;

	private Tween moveTween;

	private Tween rotateTween;

	private AudioSource soundSource;

	/// <summary>
	/// Kills both tweens so that a new drag or drop starts from the current pose rather than from
	/// an unfinished animation.
	/// </summary>
	public void RemoveTweeners()
	{
		if (this.rotateTween != null)
		{
			this.rotateTween.Kill(false);
		}
		if (this.moveTween != null)
		{
			this.moveTween.Kill(false);
		}
	}

	public void OnDrag()
	{
        Particles.SetActive(true);
		RemoveTweeners();
		this.moveTween = this.View.DOLocalMoveX(1f, 0.2f, false).SetEase(Ease.OutQuad);
		this.rotateTween = this.View.DOLocalRotate(Vector3.zero, 0.2f, RotateMode.Fast).SetEase(Ease.OutQuad);
        soundSource = Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.HairDryer, SoundKitChannel.SFX_CHANNEL);
        soundSource.loop = true;
    }

	public void OnDrop(bool isCaptured)
	{
        Particles.SetActive(false);
		RemoveTweeners();
		this.moveTween = this.View.DOLocalMoveX(0f, 0.2f, false).SetEase(Ease.OutQuad);
		this.rotateTween = this.View.DOLocalRotate(new Vector3(40f, 20f, -60f), 0.2f, RotateMode.Fast).SetEase(Ease.OutQuad);
        // Clearing the reference means a second drop with no drag in between skips the stop.
        if (soundSource != null)
        {
            soundSource.Stop();
            soundSource.loop = false;
            soundSource = null;
        }
    }

    private void Start()
	{
        Particles.SetActive(false);
    }
}
