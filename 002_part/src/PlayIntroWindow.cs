/// <summary>
/// The intro window shown before the first run; the music changes while it is open.
/// </summary>
public class PlayIntroWindow : UIRenrenorPanel
{
}
