// Stand-in for the device utilities plugin: ad tracking is never limited.
public static class Utilities
{
    public static bool IsAdTrackingLimited() => false;
}
