// Placeholder, not outside code: whether a tutorial step is open, until issue F writes Tutorial with
// its steps. Delete this file then (the two would clash).
public static class Tutorial
{
    public static bool IsRunning()
    {
        return false;
    }
}
