/// <summary>
/// NULL (0) is the size of an empty shelf.
/// </summary>
public enum StorableSize
{
    NULL = 0,
    BOOK,
    SMALL,
    MEDIUM,
    BIG,
    EXTRA_LARGE
}
