/*
 * While dragged, the phone shows particles and plays a looping conversation sound. On drop it
 * tilts back to its resting angle and the sound stops.
 */
using DG.Tweening;
using CalviLioKit;
using UnityEngine;

public class Phone : MonoBehaviour, IWhileDragAndDropEvents
{
	public Transform View;

	public GameObject Particles;

	private Tween rotateTween;

	private AudioSource conversationSource;

    /// <summary>
    /// These handlers are implemented explicitly, so they can be reached only through the
    /// IWhileDragAndDropEvents interface.
    /// </summary>
    void IWhileDragAndDropEvents.OnDrag()
	{
		this.Particles.SetActive(true);
		if (this.rotateTween != null)
		{
			this.rotateTween.Kill(false);
		}
		this.rotateTween = this.View.DOLocalRotate(Vector3.zero, 0.2f, RotateMode.Fast).SetEase(Ease.OutQuad);
        conversationSource = Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.PhoneConversation, SoundKitChannel.SFX_CHANNEL);
        conversationSource.loop = true;
    }

    void IWhileDragAndDropEvents.OnDrop(bool isCaptured)
	{
		this.Particles.SetActive(false);
		if (this.rotateTween != null)
		{
			this.rotateTween.Kill(false);
		}
		this.rotateTween = this.View.DOLocalRotate(new Vector3(20f, -60f, 0f), 0.2f, RotateMode.Fast).SetEase(Ease.OutQuad);
        // Clearing the reference after stopping means a repeated drop skips the stop.
        if (conversationSource != null)
        {
            conversationSource.Stop();
            conversationSource.loop = false;
            conversationSource = null;
        }
    }

	private void Start()
	{
		this.Particles.SetActive(false);
	}
}
