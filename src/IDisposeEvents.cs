/// <summary>
/// Declares a single callback, OnDispose, which takes no arguments and returns nothing.
/// </summary>
public interface IDisposeEvents
{
    void OnDispose();
}
