/// <summary>
/// One value per outfit in the clothes pools. The scripts only compare values, so these names are
/// the scene's to choose.
/// </summary>
public enum OutfitType
{
    Shirt,
    Sweater,
    Trousers,
    Shorts,
    Skirt,
    Dress
}
