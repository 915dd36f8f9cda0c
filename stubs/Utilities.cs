// Stand-in for the device utilities plugin.
public static class Utilities
{
    /// <summary>Whether the device limits ad tracking: never here.</summary>
    public static bool IsAdTrackingLimited()
    {
        return false;
    }
}
