/// <summary>
/// Drop receivers: found on the colliders under a dragged interactable.
/// </summary>
public interface IDragAndDropEvents
{
    void OnDraggingOver(Interactable interactable);
    void OnDragExit(Interactable interactable);
    bool OnDragEndedOverThis(Interactable interactable);
}
