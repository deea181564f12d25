    /*
     * Receives rack collect and release notifications through IClusterEvents, with empty handlers
     * for both.
     */
    using UnityEngine;
    using DG.Tweening;

    public class ClothesRackReleaser : MonoBehaviour, IClusterEvents
    {

    #region IClusterEvents implementation

    void IClusterEvents.OnInteractableCollected(Interactable interactable)
    {
        
    }

    void IClusterEvents.OnInteractableReleased(Interactable interactable)
    {

    }
    #endregion
}
