/*
 * When the object is disposed, hands its interactable's cluster back to a chosen receiver cluster
 * and asks that cluster to collect it.
 */
using DG.Tweening;
using UnityEngine;

public class BackToClusterOnDispose : MonoBehaviour, IDisposeEvents
{
    public ReceiverCluster clusterOnDispose;

    private Interactable interactable;

    public void OnDispose ()
    {
        // Nothing happens if a piece is missing or the cluster already has this parent, so a
        // repeat dispose does not collect it again.
        if (interactable != null && interactable.cluster != null && clusterOnDispose != null && interactable.cluster.ParentCluster != clusterOnDispose)
        {
            interactable.cluster.SetParentCluster (clusterOnDispose);
            clusterOnDispose.CollectInteractableCluster (interactable.cluster);
        }
    }

    private void Start ()
    {
        interactable = GetComponent<Interactable>();
    }
    
}
