// Placeholder, not outside code: the scene name that SceneInitializer reads, until issue D brings
// 002_part/src/ScenePreload.cs into the build. Delete this file then (the two would clash).
public class ScenePreload
{
    public static string SCENE_PRELOAD = "Preloader";
}
