/*
 * Refreshes a cluster's member icons and empty sign whenever an item is collected into it or
 * released from it. The maximum and current counts come from the ReceiverCluster on the same
 * GameObject, which Awake fetches.
 */
using UnityEngine;

public class ClusterViewUpdate : MonoBehaviour, IClusterEvents
{
    public Transform[] clusterMembers;
    public GameObject emptySign;

    ReceiverCluster cluster;

    #region IClusterEvents impl
    void IClusterEvents.OnInteractableCollected(Interactable interactable)
    {
        SetViewMembers();
    }

    void IClusterEvents.OnInteractableReleased(Interactable interactable)
    {
        SetViewMembers();
    }
    #endregion

    void SetViewMembers()
    {
        int missingMembers = cluster.MaxClusterMembers - cluster.ActualClusterMembers;

        for (int i = 0; i < clusterMembers.Length; i++)
        {
            // Icons with an index below the number of missing members are hidden: with a maximum
            // of 4 and 1 present, 3 are missing, so only index 3 and above stay shown.
            clusterMembers[i].gameObject.SetActive(i >= missingMembers);
        }
        if (emptySign != null)
        {
            // Missing reaches the maximum only when no members are present, and that is when the
            // empty sign shows.
            if (missingMembers >= cluster.MaxClusterMembers)
            {
                emptySign.SetActive(true);
            }
            else
            {
                emptySign.SetActive(false);
            }
        }
    }
    void Awake()
    {
        cluster = GetComponent<ReceiverCluster>();
        if (emptySign != null)
        {
            emptySign.SetActive(false);
        }
    }


}
