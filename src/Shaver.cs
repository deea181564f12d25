/*
 * While dragged, the shaver view turns to face the character and a looping shaver sound plays. On
 * drop it rotates to a resting angle and the sound stops.
 */
using DG.Tweening;
using CalviLioKit;
using UnityEngine;

public class Shaver : MonoBehaviour, IWhileDragAndDropEvents
{
	public Transform View;

	private Tween rotateTween;

	private AudioSource shaverSound;

    public void OnDrag()
	{
		// Killing the running tween first stops a quick drag, drop and drag from leaving two
		// rotations on the same transform.
		if (this.rotateTween != null)
		{
			this.rotateTween.Kill(false);
		}
		this.rotateTween = this.View.DOLocalRotate(new Vector3(0f, 180f, 0f), 0.2f, RotateMode.Fast).SetEase(Ease.OutQuad);
		this.shaverSound = Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.Shaver, SoundKitChannel.SFX_CHANNEL);
		this.shaverSound.loop = true;
	}

	public void OnDrop(bool isCaptured)
	{
		if (this.rotateTween != null)
		{
			this.rotateTween.Kill(false);
		}
		this.rotateTween = this.View.DOLocalRotate(new Vector3(-20f, 0f, -80f), 0.2f, RotateMode.Fast).SetEase(Ease.OutQuad);
		if (this.shaverSound != null)
		{
			this.shaverSound.Stop();
			this.shaverSound.loop = false;
			this.shaverSound = null;
		}
	}
}
