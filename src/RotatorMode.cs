/// <summary>
/// None must stay first: it is the default, and RotatorTab opens on its first press from it.
/// </summary>
public enum RotatorMode
{
    None,
    Rotate,
    BaseMode
}
