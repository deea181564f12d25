/// <summary>
/// Optional hook on a Door's object, told after each tap with the new state.
/// </summary>
public interface IDoorEvents
{
    void OnDoorChanged(bool isDoorOpen);
}
