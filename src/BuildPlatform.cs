/// <summary>
/// Platform a build targets: PC or Mobile.
/// </summary>
public enum BuildPlatform
{
    PC,
    Mobile
}
