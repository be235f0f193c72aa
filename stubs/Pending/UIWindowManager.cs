// Placeholder, not outside code: windows opened by type, until issue C brings
// 002_part/src/UIWindowManager.cs into the build. Delete this file then (the two would clash).
public static class UIWindowManager
{
    public static T OpenWindow<T>() where T : UIRenrenorPanel
    {
        T pWindow = GetWindow<T>();
        pWindow.Open();
        return pWindow;
    }

    public static T GetWindow<T>() where T : UIRenrenorPanel
    {
        return UIRenrenorPanel.FindPanel<T>(true);
    }
}
