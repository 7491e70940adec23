/*
 * The names of the UI animation events that views and their items play.
 */
public static class UIAnimEvents
{
    public const string OnShowEvent = "OnShowEvent";
    public const string OnEnterEvent = "OnEnterEvent";
    public const string OnLeaveEvent = "OnLeaveEvent";
}
