// Placeholder, not outside code: the best run that the results compare with, until issue D brings
// 002_part/src/Profile.cs into the build. Delete this file then (the two would clash).
public class Profile : Solmevio.Patterns.SingletonComponent<Profile>
{
    public static int BestRun { get; set; }
}
