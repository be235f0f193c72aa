/// <summary>
/// Mode of the run. Any value other than Normal and Tutorial is a special mode; those carry the
/// names of the Platform.Floor they are played on.
/// </summary>
public enum GameMode
{
	Normal = 0,
	Tutorial,
	Mod_1,
	Mod_2,
	NONE
}
