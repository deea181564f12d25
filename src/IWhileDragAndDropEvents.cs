/// <summary>
/// Told once when a drag begins and once when it ends (isCaptured: a receiver took the drop).
/// </summary>
public interface IWhileDragAndDropEvents
{
    void OnDrag();
    void OnDrop(bool isCaptured);
}
