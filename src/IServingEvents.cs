/// <summary>
/// Optional hook on a jug's object, told after it refills a cup.
/// </summary>
public interface IServingEvents
{
    void OnServedContent();
}
