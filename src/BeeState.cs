/// <summary>
/// Phases of a bee's trip from its hive to a target and back.
/// </summary>
public enum BeeState
{
    Idle,
    MovingToTarget,
    WaitingAtTarget,
    ReturningToHive,
    WaitingAtHive
}
