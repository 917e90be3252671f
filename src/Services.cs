/// <summary>
/// Static locator for the game-time service; registering null installs a TimeServiceNull, so after
/// any registration GameTime is non-null.
/// </summary>
public class Services // simple service locator
{
    private static ITimeService gameTime;
    public static ITimeService GameTime { get { return gameTime; } }
    public static void RegisterGameTime(ITimeService service)
    {
        if (service == null) gameTime = TimeServiceNull.Create();
        else gameTime = service;
    }
    public static void Initialize()
    {
        RegisterGameTime(null);
    }
    private Services() { }
}
