/// <summary>
/// Lid state of a trash bin; only a Closed bin takes new trash.
/// </summary>
public enum TrashState
{
    Closed,
    Animating,
    Open
}
