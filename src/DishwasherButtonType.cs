/// <summary>
/// Kinds of dishwasher button: one chooses the mode, one starts or cancels.
/// </summary>
public enum DishwasherButtonType
{
    Mode,
    Start_Cancel
}
