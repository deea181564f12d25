/*
 * Stacks clothing items on a rack. Items dropped onto it, or already placed under
 * storedClothesGroup at start, are counted, frozen and tweened into evenly spaced slots, and the
 * last stacked child is handed back on release. Drops arrive through OnDragEndedOverThis, which
 * checks the clothes type and free space before calling CollectInteractableCluster, while
 * ReleaseInteractableCluster takes the last child of storedClothesGroup. actualMembers is the
 * shared counter behind both slot positions and capacity checks, and each IClusterEvents component
 * on this GameObject is told after every collect or release. Start must run before any collect or
 * release, because it fills clusterEvents.
 */
using DG.Tweening;
using CalviLioKit;
using UnityEngine;
using UnityEngine.EventSystems;

public class ClothesRack : MonoBehaviour, IDragAndDropEvents
{
    public Transform storedClothesGroup;
    public AudioClip onCollectedInteractableClip;
    public AudioClip onReleasedInteractableClip;
    /// <summary>
    /// Goes up by one per collected item and down by one per release; it picks the slot of the next
    /// item and is compared against maxMembers.
    /// </summary>
    public int actualMembers { get; private set; }

    public Vector3 firstMemberLocalPosition;
    public Vector3 membersLocalRotation;

    public float separationBetweenMembersInX;
    public float separationBetweenMembersInY;
    public float separationBetweenMembersInZ;

    /// <summary>
    /// A value of 0 blocks every collect, since both OnDragEndedOverThis and
    /// CollectInteractableCluster require it to be non-zero.
    /// </summary>
    public int maxMembers;

    /// <summary>
    /// Filled in Start from all IClusterEvents components on this GameObject; collect and release
    /// loop over it.
    /// </summary>
    IClusterEvents[] clusterEvents;

    public void OnDraggingOver(Interactable interactable)
    {

    }

    public void OnDragExit(Interactable interactable)
    {

    }

    public bool OnDragEndedOverThis(Interactable interactable)
    {
        if (interactable.InteractableType == InteractableType.Clothes)
        {
            if (maxMembers != 0 && actualMembers < maxMembers)
            {
                CollectInteractableCluster(interactable);
                // Returning true tells the caller the drop was taken; ClothesStoragePool uses this
                // to stop offering the item to further racks.
                return true;
            }

        }

        return false;
    }

    public void ReleaseInteractableCluster(PointerEventData eventData)
    {
        if (actualMembers > 0)
        {
            if (onReleasedInteractableClip != null)
            {
                GameManager.instance.soundKit.PlayClip(onReleasedInteractableClip, SoundKitChannel.SFX_CHANNEL);
            }
            else
            {
                GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnDrag, SoundKitChannel.SFX_CHANNEL);
            }
            // The last child of storedClothesGroup is released, so items leave in reverse of their
            // sibling order.
            Interactable releaseInteractable = storedClothesGroup.GetChild(storedClothesGroup.childCount - 1).GetComponent<Interactable>();
            InteractableClothes clothes = releaseInteractable.GetComponent<InteractableClothes>();
            clothes.ReleaseFromRack(eventData);
            // Decremented before the listeners run, so they see the new count.
            actualMembers--;

            for (int i = 0; i < clusterEvents.Length; i++)
            {
                clusterEvents[i].OnInteractableReleased(releaseInteractable);
            }
        }
    }

    public void CollectInteractableCluster(Interactable interactable, bool isStart = false)
    {
        InteractableClothes clothes = interactable.GetComponent<InteractableClothes>();
        if (maxMembers != 0 && actualMembers < maxMembers && !clothes.isStored)
        {
            // isStart suppresses the collect sound for items already on the rack when the scene
            // starts.
            if (onCollectedInteractableClip != null && !isStart )
            {
                GameManager.instance.soundKit.PlayClip(onCollectedInteractableClip, SoundKitChannel.SFX_CHANNEL);
            }
            actualMembers++;
            // The slot index is the new count minus one: the first item sits at
            // firstMemberLocalPosition, and with an X separation of 0.3 the third item sits 0.6
            // further along X.
            float positionToFinal_x = (separationBetweenMembersInX * (actualMembers - 1));
            float positionToFinal_y = (separationBetweenMembersInY * (actualMembers - 1));
            float positionToFinal_z = (separationBetweenMembersInZ * (actualMembers - 1));
            Vector3 positionInRack = firstMemberLocalPosition + new Vector3(positionToFinal_x, positionToFinal_y, positionToFinal_z);
            CollectInRack(interactable, positionInRack, membersLocalRotation);

            for (int i = 0; i < clusterEvents.Length; i++)
            {
                clusterEvents[i].OnInteractableCollected(interactable);
            }
        }
    }

    void CollectInRack(Interactable interactable, Vector3 positionInRack, Vector3 rotationInRack)
    {
        InteractableClothes clothes = interactable.GetComponent<InteractableClothes>();
        if (interactable == null) interactable = GetComponent<Interactable>();
        // isStored makes later collect attempts skip this item.
        clothes.isStored = true;
        interactable.SetBusy(true);

        // Gravity, velocity and the interaction colliders are switched off so the item stays in
        // its slot while parented to the rack.
        interactable.rigidbody.useGravity = false;
        interactable.rigidbody.velocity = Vector3.zero;
        interactable.rigidbody.isKinematic = true;
        interactable.surfaceCollider.enabled = false;
        interactable.betweenInteractablesTrigger.enabled = false;
        interactable.betweenInteractablesCollider.enabled = false;
        interactable.touchDetector.enabled = false;
        interactable.transform.SetParent(storedClothesGroup);
        // The root rotation is reset; the rack's member rotation goes on the view child instead.
        interactable.transform.localRotation = Quaternion.identity;

        // Killing earlier tweens stops a previous move or scale from fighting the new one.
        if (clothes.positionTweener != null) clothes.positionTweener.Kill();
        if (clothes.scaleTweener != null) clothes.scaleTweener.Kill();

        interactable.view.transform.localRotation = Quaternion.Euler(rotationInRack);


        // The item stays busy until its 0.2 s move into the slot finishes.
        clothes.positionTweener = interactable.transform.DOLocalMove(positionInRack, 0.2f).SetEase(Ease.OutBack).OnComplete
        (() =>
        {
            interactable.SetBusy(false);
        }
        );


        clothes.scaleTweener = interactable.view.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);

    }

    void Start()
    {
        clusterEvents = GetComponents<IClusterEvents>();

        // Children already under storedClothesGroup in the scene are collected with isStart true,
        // so they are placed and counted silently.
        for (int i = 0; i < storedClothesGroup.childCount; i++)
        {
            Interactable interactable = storedClothesGroup.GetChild(i).GetComponent<Interactable>();
            CollectInteractableCluster(interactable, true);
        }
    }


}
