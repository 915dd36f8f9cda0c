using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the objects that modes pool for reuse.
/// </summary>
public static class PoolManager
{
    private static readonly List<GameObject> pooled = new List<GameObject>();

    public static void PrintStats()
    {
        Debug.Log("PoolManager: " + pooled.Count + " pooled objects");
    }

    /// <summary>
    /// Destroys the pooled objects; with includeActive, those in use too.
    /// </summary>
    public static void Cleanup(bool includeActive)
    {
        for (int i = pooled.Count - 1; i >= 0; i--)
        {
            if (pooled[i] == null || includeActive || !pooled[i].activeSelf)
            {
                if (pooled[i] != null)
                {
                    Object.Destroy(pooled[i]);
                }
                pooled.RemoveAt(i);
            }
        }
    }
}
