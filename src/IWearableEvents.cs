/// <summary>
/// Declares two parameterless callbacks, OnWearing and OnReleaseFromWearing, for implementers.
/// </summary>
public interface IWearableEvents
{
    void OnWearing();
    void OnReleaseFromWearing();
}
