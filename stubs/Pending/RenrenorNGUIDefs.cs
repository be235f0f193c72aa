// Placeholder, not outside code: the panel event names MusicManager listens to, until issue C brings
// 001_Solmevio/src/RenrenorNGUIDefs.cs into the build. Delete this file then (the two would clash).
public static class RenrenorNGUIDefs
{
    public const string EVENT_PANEL_ON_WAKE = "EVENT_PANEL_ON_WAKE";
    public const string EVENT_PANEL_ON_CLOSE = "EVENT_PANEL_ON_CLOSE";
}
