/// <summary>
/// Bin types of the sorting game; an item goes only into a bin of its own type.
/// </summary>
public enum RecycleableType
{
    Paper,
    Metal,
    Plastic,
    Glass,
    Organic
}
