/*
 * Holds an item inside a storage receiver and lets it out again. A receiver calls SetOwners and
 * then one of the two store methods. These mark the item stored, make its rigidbody kinematic and
 * its surface collider a trigger, and tween it into place unless it is being placed at start.
 * CanBeDragged blocks dragging a stored item while its owning door is closed. ReleaseFromStoring
 * notifies the receiver, moves the item toward the camera, restores its physics and clears both
 * owners.
 */
using DG.Tweening;
using CalviLioKit;
using UnityEngine;

public class InteractableStorable : MonoBehaviour
{
    [HideInInspector]
    public Interactable interactable;

    public ReceiverStorable receiverOwner;
    Door doorOwner;

    public bool IsStored { get; private set; }

    [Header("Transform values when stored")]
    public Vector3 PositionOnStored = Vector3.zero;
    public Vector3 RotationOnStored = Vector3.zero;
    public Vector3 ScaleOnStored = Vector3.one;

    public StorableSize Size = StorableSize.MEDIUM;
    public int OrderInReceiver = -1;

    public bool CanBeDragged()
    {
        // Only a stored item whose door reports closed is blocked; without a door it can always be
        // dragged.
        if(IsStored && doorOwner != null && !doorOwner.GetIfDoorOpen())
        {
            return false;
        }

        return true;
    }

    public void StoreInPosition(Vector3 storePosition, bool isStoredOnStart = false)
    {
        interactable.SetBusy(true);
        IsStored = true;
        interactable.rigidbody.isKinematic = true;
        interactable.rigidbody.velocity = Vector3.zero;
        interactable.surfaceCollider.isTrigger = true;
        // Killing tweens on both the root and the view stops an earlier store or drag tween from
        // moving the item after it is placed.
        DOTween.Kill(this.transform);
        DOTween.Kill(interactable.view.transform);
        // When stored at start, the item is neither moved nor offset by PositionOnStored; it only
        // gets the stored physics state and is freed at once.
        if (!isStoredOnStart)
        {
            // PositionOnStored is added as a world-space offset, since DOMove works in world
            // space.
            storePosition += PositionOnStored;
            this.transform.DOMove(storePosition, 0.1f).OnComplete(() => { interactable.SetBusy(false); });
            interactable.view.transform.DOScale(ScaleOnStored, 0.1f);
            interactable.view.transform.DOLocalRotate(RotationOnStored, 0.1f);
        }
        else
        {
            interactable.SetBusy(false);
        }
    }

    /// <summary>
    /// Works like StoreInPosition, except the view's local rotation comes from storeRotation
    /// instead of RotationOnStored.
    /// </summary>
    public void StoreInPositionAndRotation(Vector3 storePosition, Vector3 storeRotation, bool isStoredOnStart = false)
    {
        interactable.SetBusy(true);
        IsStored = true;
        interactable.rigidbody.isKinematic = true;
        interactable.rigidbody.velocity = Vector3.zero;
        interactable.surfaceCollider.isTrigger = true;
        DOTween.Kill(this.transform);
        DOTween.Kill(interactable.view.transform);
        if (!isStoredOnStart)
        {
            storePosition += PositionOnStored;
            this.transform.DOMove(storePosition, 0.1f).OnComplete(() => { interactable.SetBusy(false); });
            interactable.view.transform.DOScale(ScaleOnStored, 0.1f);
            interactable.view.transform.DOLocalRotate(storeRotation, 0.1f);
        }
        else
        {
            interactable.SetBusy(false);
        }
    }


    public void ReleaseFromStoring()
    {
        // receiverOwner must be set here; it is notified first and its releasePositionInZ is read
        // before it is cleared below.
        receiverOwner.OnReleasedStorable(interactable);

        // Moves the item up to 2 units toward the main camera: from (0,0,10) with the camera at
        // the origin, it lands at (0,0,8) before the receiver's z offset is added.
        Vector3 releasePosition = Vector3.MoveTowards(transform.position, Camera.main.transform.position, 2f);
        releasePosition.z += receiverOwner.releasePositionInZ;
        receiverOwner = null;
        this.doorOwner = null;
        transform.position = releasePosition;
        interactable.rigidbody.isKinematic = false;
        interactable.surfaceCollider.isTrigger = false;
        this.IsStored = false;
    }

    public void SetOwners(ReceiverStorable newReceiverOwner, Door newDoorOwner)
    {
        receiverOwner = newReceiverOwner;
        doorOwner = newDoorOwner;
    }


    /// <summary>
    /// Fetched in Awake so interactable is ready before any Start call stores the item.
    /// </summary>
    void Awake ()
    {
        IsStored = false;
        interactable = GetComponent<Interactable>();
	}

}
