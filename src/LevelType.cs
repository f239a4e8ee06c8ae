/// <summary>
/// Order matters: level buttons pass their index, which is cast straight to this type.
/// </summary>
public enum LevelType
{
    Water_Missions,
    Energy_Revolution,
    Colors_Of_Life,
    Waste_Warriors,
    Climate_Heroes
}
