/*
 * Holds a stack of InteractableCluster items under ClusterGroup, behind zero or more owner doors.
 * Start collects every child of ClusterGroup without sound. Later drops are accepted only when all
 * doors are open and the dropped item's ParentCluster is this receiver. ReleaseInteractableCluster
 * hands one idle member back to a drag. ActualClusterMembers is the running count that both paths
 * change, and it also sets each new member's slot. Every IClusterEvents on this object hears each
 * collect and release.
 */
using UnityEngine;
using CalviLioKit;

public class ReceiverCluster : MonoBehaviour, IDragAndDropEvents
{
    public Transform ClusterGroup;
    public Transform SpawnPoint;
    public int MaxClusterMembers;
    public Vector3 FirstMemberLocalPosition;
    public Vector3 MembersLocalRotation;
    public float SeparationBetweenMembersInX;
    public float SeparationBetweenMembersInY;
    public bool HideMembers;

    public bool IsCovered;

    public AudioClip OnCollectedInteractableClip;
    public AudioClip OnReleasedInteractableClip;

    /// <summary>
    /// Counts the members placed by CollectInteractableCluster minus those released. It can be
    /// lower than ClusterGroup.childCount when there are more children than MaxClusterMembers.
    /// </summary>
    public int ActualClusterMembers;
    public Door[] ownerDoors;

    private IClusterEvents[] clusterEvents;

    public void OnDraggingOver(Interactable interactable)
    {
    }

    public void OnDragExit(Interactable interactable)
    {
    }

    public bool OnDragEndedOverThis(Interactable interactable)
    {
        if (!CheckIfDoorOpen())
        {
            return false;
        }

        // Only items owned by this receiver can come back here. A cluster item owned by another
        // receiver is refused.
        if (interactable.cluster != null && interactable.cluster.ParentCluster == this)
        {
            CollectInteractableCluster(interactable.cluster);
            return true;
        }

        return false;
    }

    public void ReleaseInteractableCluster(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // The release clip plays whenever the count is positive, even if every child then turns
        // out to be busy.
        if (ActualClusterMembers > 0)
        {
            if (OnReleasedInteractableClip != null)
            {
                GameManager.instance.soundKit.PlayClip(OnReleasedInteractableClip, CalviLioKit.SoundKitChannel.SFX_CHANNEL);
            }
            else
            {
                GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnDrag, CalviLioKit.SoundKitChannel.SFX_CHANNEL);
            }
            Interactable interactableReleased = null;
            // Walks from the last child down to the first and overwrites the choice at each idle
            // child, so the non-busy child with the lowest index wins. With children A (busy), B
            // and C, it picks B.
            for (int i = ClusterGroup.childCount; i > 0; i--)
            {
                if (!ClusterGroup.GetChild(i - 1).GetComponent<Interactable>().GetBusy())
                {
                    interactableReleased = ClusterGroup.GetChild(i - 1).GetComponent<Interactable>();
                }
            }
            if (interactableReleased != null)
            {
                // A hidden member is reactivated before it is moved to SpawnPoint and released.
                if (HideMembers || interactableReleased.cluster.HideAfterCollected)
                {
                    interactableReleased.gameObject.SetActive(true);
                }
                if (SpawnPoint != null)
                {
                    interactableReleased.transform.position = SpawnPoint.position;
                }
                if (interactableReleased.cluster != null)
                {
                    interactableReleased.cluster.ReleaseFromCluster(eventData);
                }
                ActualClusterMembers--;

                for (int i = 0; i < clusterEvents.Length; i++)
                {
                    clusterEvents[i].OnInteractableReleased(interactableReleased);
                }
            }
        }
    }

    public void CollectInteractableCluster(InteractableCluster interactableCluster, bool isStart = false)
    {
        // A MaxClusterMembers of zero means nothing is ever collected. An item that is already in
        // a cluster is ignored.
        if (MaxClusterMembers != 0 && ActualClusterMembers < MaxClusterMembers && !interactableCluster.IsInCluster)
        {
            if (OnCollectedInteractableClip != null && !isStart)
            {
                GameManager.instance.soundKit.PlayClip(OnCollectedInteractableClip, CalviLioKit.SoundKitChannel.SFX_CHANNEL);
            }

            ActualClusterMembers++;
            // Slot n sits at FirstMemberLocalPosition plus n-1 separation steps. With an X
            // separation of 0.2 and a Y separation of 0, the third member lands 0.4 along X from
            // the first.
            Vector3 newInteractablePosition = FirstMemberLocalPosition +
                                              new Vector3(SeparationBetweenMembersInX * (ActualClusterMembers - 1),
                                              SeparationBetweenMembersInY * (ActualClusterMembers - 1), 0);
            // The first receiver to collect an item becomes its owner and keeps that role.
            if (interactableCluster.ParentCluster == null)
            {
                interactableCluster.ParentCluster = this;
            }
            interactableCluster.CollectInCluster(newInteractablePosition, MembersLocalRotation, isStart);
            if (HideMembers)
            {
                interactableCluster.gameObject.SetActive(false);
            }
            for (int i = 0; i < clusterEvents.Length; i++)
            {
                clusterEvents[i].OnInteractableCollected(interactableCluster.GetComponent<Interactable>());
            }
        }
    }

    private bool CheckIfDoorOpen()
    {
        // With no owner doors this returns true, so a receiver without doors always passes the
        // door check.
        for (int i = 0; i < ownerDoors.Length; i++)
        {
            if (!ownerDoors[i].GetIfDoorOpen())
            {
                return false;
            }
        }

        return true;
    }

    private void Start()
    {
        // Fetched before the loop because CollectInteractableCluster iterates clusterEvents.
        clusterEvents = GetComponents<IClusterEvents>();
        for (int i = 0; i < ClusterGroup.childCount; i++)
        {
            InteractableCluster interactableCluster = ClusterGroup.GetChild(i).GetComponent<InteractableCluster>();
            CollectInteractableCluster(interactableCluster, true);
            // Repeats the hide done inside CollectInteractableCluster, so children skipped there
            // for being past MaxClusterMembers are hidden too.
            if (HideMembers)
            {
                interactableCluster.gameObject.SetActive(false);
            }
        }
    }
}
