/// <summary>
/// Pairs two callbacks, one for an interactable collected and one for an interactable released.
/// </summary>
public interface IClusterEvents
{
    void OnInteractableCollected(Interactable interactable);
    void OnInteractableReleased(Interactable interactable);
}
