/// <summary>
/// None is the value of a character whose job is not set.
/// </summary>
public enum CharacterJob
{
    None,
    Son,
    Daughter
}
