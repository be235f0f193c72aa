// Placeholder, not outside code: popups opened by type, until issue C brings
// 002_part/src/UIPopupManager.cs into the build. Delete this file then (the two would clash).
public static class UIPopupManager
{
    public static T OpenPopup<T>() where T : UIPopup
    {
        T pPopup = GetPopup<T>(true);
        pPopup.Open();
        return pPopup;
    }

    public static T GetPopup<T>(bool bCreate) where T : UIPopup
    {
        return UIRenrenorPanel.FindPanel<T>(bCreate);
    }

    public static bool IsOpen<T>() where T : UIPopup
    {
        T pPopup = GetPopup<T>(false);
        return pPopup != null && pPopup.IsOpen();
    }
}
