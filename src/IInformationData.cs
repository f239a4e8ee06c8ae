/// <summary>
/// Texts of a quest or info entry; the subscribe pair refreshes them from their localized strings.
/// </summary>
public interface IInformationData
{
    string InfoTitle { get; }
    string InfoDescription { get; }
    string Title { get; }
    string Description { get; }
    int Reward { get; }
    void SubscribeLocolizedChange();
    void UnsubscribeLocalizedChange();
}
