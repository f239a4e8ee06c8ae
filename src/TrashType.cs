/// <summary>
/// Kinds of trash; the same members in the same order as RecycleableType.
/// </summary>
public enum TrashType
{
    Paper,
    Metal,
    Plastic,
    Glass,
    Organic
}
