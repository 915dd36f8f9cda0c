// Stand-in for UFPS (first-person controller package): pausing game time.
using UnityEngine;

public static class vp_TimeUtility
{
    /// <summary>Paused stops game time (Time.timeScale 0); unpausing sets it back to 1.</summary>
    public static bool Paused
    {
        get { return Time.timeScale == 0f; }
        set { Time.timeScale = value ? 0f : 1f; }
    }
}
