/*
 * Runs a truck routine after the toy is dropped loose. Once it lands and stops moving, it spins a
 * full turn while bouncing and playing boing and dragging sounds. It then tips its box open and
 * shut and is handed back for interaction.
 */
using DG.Tweening;
using CalviLioKit;
using UnityEngine;

public class Truck : MonoBehaviour, IWhileDragAndDropEvents
{
	public Transform Box;

	private Interactable interactable;

	private bool isWaitingToMove;

	/// <summary>
	/// Set on a drop that qualifies; cleared when the routine ends or when a new drag starts.
	/// </summary>
	private bool isBusy;

	private float lastPosY;

	private AudioSource truckSource;

	public void OnDrag()
	{
		this.isBusy = false;
		this.isWaitingToMove = false;
	}

	/// <summary>
	/// A drop is ignored while busy, when the item is stored, or when it is captured; otherwise
	/// Update waits for the truck to land.
	/// </summary>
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

	private void AnimTruck()
	{
		this.interactable.SetBusy(true);
		this.interactable.rigidbody.isKinematic = true;
		// The 2-second spin chains into AnimLadder, and the 0.25-second squash yoyo with 8 loops
		// also lasts 2 seconds.
		this.interactable.view.transform.DOLocalRotate(new Vector3(0f, 360f, 0f), 2f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).OnComplete(this.AnimLadder);
		this.interactable.view.transform.DOScale(new Vector3(1.2f, 0.8f, 1.2f), 0.25f).SetEase(Ease.InQuad).SetLoops(8, LoopType.Yoyo);
		// The sounds follow the animation: boings at 0, 0.5, 1 and 1.5 seconds, then dragging
		// sounds at 2 and 3 seconds.
		DOTween.Sequence().AppendCallback(this.PlayBoingSound).AppendInterval(0.5f).AppendCallback(this.PlayBoingSound)
			.AppendInterval(0.5f)
			.AppendCallback(this.PlayBoingSound)
			.AppendInterval(0.5f)
			.AppendCallback(this.PlayBoingSound)
			.AppendInterval(0.5f)
			.AppendCallback(this.PlayTruckSound)
			.AppendInterval(1f)
			.AppendCallback(this.PlayTruckSound);
	}

	private void AnimLadder()
	{
		this.Box.DOLocalRotate(new Vector3(35f, 0f, 0f), 0.4f, RotateMode.Fast).SetEase(Ease.OutBounce);
		// Both tweens start together, but this one waits 1 second. So the box tips to 35° over 0.4
		// s, levels out again from 1.0 to 1.4 s, and then AfterMovingTruck runs.
		this.Box.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.4f, RotateMode.Fast).SetEase(Ease.OutBounce).SetDelay(1f).OnComplete(this.AfterMovingTruck);
	}

	public void AfterMovingTruck()
	{
		if (this.truckSource != null)
		{
			this.truckSource.loop = false;
		}
		this.isBusy = false;
		this.interactable.SetBusy(false);
		this.interactable.rigidbody.isKinematic = false;
	}

	private void PlayBoingSound()
	{
		Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.truckBoing, SoundKitChannel.SFX_CHANNEL);
	}

	private void PlayTruckSound()
	{
		Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.metallicDrag, SoundKitChannel.SFX_CHANNEL);
	}

	private void Update()
	{
		if (this.isWaitingToMove)
		{
			// Landing means zero vertical velocity and a y position exactly equal to the previous
			// frame's y.
			if (this.interactable.rigidbody.velocity.y == 0f && this.interactable.transform.position.y == this.lastPosY)
			{
				this.isWaitingToMove = false;
				this.AnimTruck();
			}
			this.lastPosY = this.interactable.transform.position.y;
		}
	}

	private void Start()
	{
		this.interactable = base.GetComponent<Interactable>();
	}
}
