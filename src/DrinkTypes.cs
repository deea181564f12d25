/// <summary>
/// Lists nine drink kinds; Water is first, so it is the default value.
/// </summary>
public enum DrinkTypes
{
    Water,
    Lemonade,
    Tea,
    Coffee,
    JuiceApple,
    JuicePear,
    JuiceOrange,
    JuiceStrawberry,
    JuiceBanana
}
