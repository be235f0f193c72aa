// Placeholder, not outside code: the popup base, until issue C brings 002_part/src/UIPopup.cs into
// the build. Delete this file then (the two would clash).
public class UIPopup : UIRenrenorPanel
{
}
