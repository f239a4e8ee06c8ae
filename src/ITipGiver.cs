/// <summary>
/// A draggable object that shows a tip until the player first takes it.
/// </summary>
public interface ITipGiver
{
    void CancelTip();
}
