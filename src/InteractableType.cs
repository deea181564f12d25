/// <summary>
/// None is the value of an interactable whose type is not set.
/// </summary>
public enum InteractableType
{
    None,
    Clothes,
    CashRegisterMoney
}
