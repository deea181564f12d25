/// <summary>
/// Bit set: filters match any shared bit. Any_Adult is both adults and Any every type.
/// </summary>
[System.Flags]
public enum CharacterType
{
    Adult_Male = 1,
    Adult_Female = 2,
    Kid_Male = 4,
    Kid_Female = 8,
    Baby = 16,
    Dog = 32,
    Toddler = 64,
    Any_Adult = Adult_Male | Adult_Female,
    Any = Any_Adult | Kid_Male | Kid_Female | Baby | Dog | Toddler
}
