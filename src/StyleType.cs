/// <summary>
/// Four style kinds; Haircut is the first value and the default (0).
/// </summary>
public enum StyleType
{
    Haircut,
    HairColor,
    Beard,
    SkinColor
}
