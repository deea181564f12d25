/// <summary>
/// Pairs two callbacks, one for an interactable stored and one for an interactable released.
/// </summary>
public interface IReceiverStorableEvents
{
    void OnStoredInteractable(Interactable interactable);
    void OnReleasedInteractable(Interactable interactable);
}
