using UnityEngine;

/// <summary>
/// Keeps the objects that modes pool for reuse. No mode pools any yet.
/// </summary>
public static class PoolManager
{
    public static void PrintStats()
    {
        Debug.Log("PoolManager: 0 pooled objects");
    }

    /// <summary>
    /// Destroys the pooled objects; with includeActive, those in use too. There are none yet.
    /// </summary>
    public static void Cleanup(bool includeActive)
    {
    }
}
