// Stand-in for UFPS (first-person controller package): pausing game time.
using UnityEngine;

public static class vp_TimeUtility
{
    public static bool Paused
    {
        get => Time.timeScale == 0f;
        set => Time.timeScale = value ? 0f : 1f;
    }
}
