// Stand-in for the analytics service: events are logged.
using UnityEngine;

public static class AnalyticsManager
{
    public static void LogObjectiveComplete(int mission, int objective)
    {
        Debug.Log("Analytics: objective " + objective + " of mission " + mission + " complete");
    }

    public static void LogMissionComplete(int mission)
    {
        Debug.Log("Analytics: mission " + mission + " complete");
    }
}
