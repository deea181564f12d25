/// <summary>
/// Optional hook of an outdoor room, opened on entering the building and closed on leaving it.
/// </summary>
public interface ILocationEntrance
{
    void OpenDoor();
    void CloseDoor();
}
