/*
 * Gives a plate two ways to be put away: stored in a showcase slot, or queued in the kitchen when
 * it is disposed. Dragging a stored plate releases its slot, and dragging a plate in the kitchen
 * frees its cooking place. The kitchen calls RespawnInKitchen, which shows the plate with an
 * elastic grow and then turns its physics back on. The Interactable on the same object is fetched
 * in Awake and is used by every method that touches it.
 */
using UnityEngine;
using CalviLioKit;
using DG.Tweening;

public class PlatesShowcasePlate : MonoBehaviour, IWhileDragAndDropEvents, IDisposeEvents
{
    public PlatesShowcaseKitchen kitchen;
    [HideInInspector]
    public int positionInKitchen;

    private Interactable interactable;
    private PlatesShowcaseSlot slot;

    private bool isInKitchen;

    void IWhileDragAndDropEvents.OnDrop(bool isCaptured)
    {
        //Do nothing
    }

    /// <summary>
    /// A plate in a slot is only released from the slot. Otherwise, a plate in the kitchen gives
    /// its place back.
    /// </summary>
    void IWhileDragAndDropEvents.OnDrag()
    {
        if (slot != null)
        {
            ReleaseFromStoring();
        }
        else
        if (isInKitchen && kitchen != null)
        {
            kitchen.OnPlateReleased(positionInKitchen);
            isInKitchen = false;
        }
    }

    void IDisposeEvents.OnDispose()
    {
        if (kitchen != null)
        {
            kitchen.AddPlateToQueue(this);
            isInKitchen = true;
        }

        // The between-interactables collider stays off after disposal. No code here turns it back
        // on.
        interactable.betweenInteractablesCollider.enabled = false;
    }

    public void RespawnInKitchen()
    {
        interactable.gameObject.SetActive(true);

        // Stops earlier view tweens, so a new scale-up does not fight one from storing or from an
        // earlier respawn.
        DOTween.Kill(interactable.view.transform);
        interactable.view.SetActive(false);
        interactable.view.transform.localScale = new Vector3(0.4f, 0.8f, 0.4f);

        // The view stays hidden during the 0.2-second delay and appears in OnStart, starting from
        // the squashed 0.4/0.8 scale.
        interactable.view.transform.DOScale(Vector3.one, 0.5f).SetDelay(0.2f).SetEase(Ease.OutElastic)
            .OnStart(() => { interactable.view.SetActive(true); })
            .OnComplete(AfterRespawn);
    }

    private void AfterRespawn()
    {
        interactable.rigidbody.isKinematic = false;
        // The rigidbody becomes dynamic again but without gravity.
        interactable.rigidbody.useGravity = false;
        interactable.surfaceCollider.isTrigger = false;

        interactable.SetBusy(false);
    }

    /// <summary>
    /// The plate stays busy until it reaches the slot, so a slot rejects it while it is moving.
    /// With isStart it is placed as it is, with no move tween.
    /// </summary>
    public void StoreInShowcaseSlot(PlatesShowcaseSlot newSlot, bool isStart = false)
    {
        interactable.SetBusy(true);
        slot = newSlot;

        interactable.rigidbody.isKinematic = true;
        interactable.rigidbody.velocity = Vector3.zero;
        interactable.surfaceCollider.isTrigger = true;

        if (isStart)
        {
            interactable.SetBusy(false);
        }
        else
        {
            transform.DOMove(newSlot.transform.position, 0.1f).OnComplete(()=> 
            {
                interactable.SetBusy(false);
            });
        }

        DOTween.Kill(interactable.view.transform);
    }

    private void ReleaseFromStoring()
    {
        // slot must be set here. OnDrag only calls this when it is.
        slot.OnReleasedPlate();

        interactable.rigidbody.isKinematic = false;
        interactable.surfaceCollider.isTrigger = false;

        slot = null;
    }

    private void Awake()
    {
        interactable = GetComponent<Interactable>();
    }
}
