/// <summary>
/// Hover effect of a menu item; the scaling comes from Game_HoverQuest, and HoverMenuController
/// puts it back with ResetToBase when the menu closes.
/// </summary>
public class HoverHandler : Game_HoverQuest
{
}
