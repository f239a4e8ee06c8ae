/// <summary>
/// Which build of the app BuildHelper prepares; each has its own BuildChangeData entry.
/// </summary>
public enum AppType
{
    Default
}
