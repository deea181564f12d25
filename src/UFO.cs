/*
 * Plays a UFO animation after the toy is dropped loose and comes to rest. The clip runs with
 * particles and sounds. After four seconds it is rewound and frozen, and the object goes back to
 * physics and interaction.
 */
using DG.Tweening;
using CalviLioKit;
using UnityEngine;

public class UFO : MonoBehaviour, IWhileDragAndDropEvents
{
	public Animator Animator;

	public GameObject Particles;

	private Interactable interactable;

	private bool isWaitingToMove;

	private bool isBusy;

	private float lastPosY;

	public void OnDrag()
	{
		this.isBusy = false;
		this.isWaitingToMove = false;
	}

	public void OnDrop(bool isCaptured)
	{
		if (this.isBusy)
		{
			return;
		}
		if (this.interactable.storable.IsStored)
		{
			return;
		}
		if (isCaptured)
		{
			return;
		}
		this.isBusy = true;
		this.isWaitingToMove = true;
	}

	private void AnimateUFO()
	{
		this.Particles.SetActive(true);
		this.interactable.SetBusy(true);
		this.interactable.rigidbody.isKinematic = true;
		// Plays from normalized time 0 on the default layer. Speed 1 runs the clip, while speed 0
		// holds it on its first frame.
		this.Animator.Play("UFO", -1, 0f);
		this.Animator.speed = 1f;
		this.PlayUFOPrepareSound();
		// Timeline: the prepare sound plays now, particles stop and the grounding sound plays at
		// 2.5 s, and everything resets at 4 s.
		DOTween.Sequence().AppendInterval(2.5f).AppendCallback(this.PlayUFOFloorSound);
		DOTween.Sequence().AppendInterval(4f).AppendCallback(this.AfterMovingUFO);
		DOTween.Sequence().AppendInterval(2.5f).AppendCallback(this.CancelParticles);
	}

	private void CancelParticles()
	{
		this.Particles.SetActive(false);
	}

	public void AfterMovingUFO()
	{
		this.Animator.Play("UFO", -1, 0f);
		this.Animator.speed = 0f;
		this.isBusy = false;
		this.interactable.SetBusy(false);
		this.interactable.rigidbody.isKinematic = false;
	}

	private void OnEnable()
	{
		// Rewinding and freezing on enable keeps the clip on its first frame until AnimateUFO
		// starts it.
		this.Animator.Play("UFO", -1, 0f);
		this.Animator.speed = 0f;
	}

	private void Update()
	{
		if (this.isWaitingToMove)
		{
			// The UFO counts as at rest when its vertical velocity is zero and its y is the same
			// across two frames.
			if (this.interactable.rigidbody.velocity.y == 0f && this.interactable.transform.position.y == this.lastPosY)
			{
				this.isWaitingToMove = false;
				this.AnimateUFO();
			}
			this.lastPosY = this.interactable.transform.position.y;
		}
	}

	private void PlayUFOPrepareSound()
	{
		Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.prepareUfo);
	}

	private void PlayUFOFloorSound()
	{
		Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.groundingUfo);
	}

	private void Start()
	{
		this.interactable = base.GetComponent<Interactable>();
	}
}
