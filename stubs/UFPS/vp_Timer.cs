// Stand-in for UFPS (first-person controller package): callbacks delayed by game time.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pending callbacks live on a "vp_Timer" GameObject, made on first use (and again after it is
/// destroyed), whose Update sums Time.deltaTime: timers stop while timeScale is 0 and are dropped
/// with the object.
/// </summary>
public class vp_Timer : MonoBehaviour
{
    private static vp_Timer instance;

    private float clock;
    private readonly List<KeyValuePair<float, Action>> pending = new List<KeyValuePair<float, Action>>();

    /// <summary>Runs the callback once, after delay seconds of game time.</summary>
    public static void In(float delay, Action callback)
    {
        if (instance == null)
        {
            instance = new GameObject("vp_Timer").AddComponent<vp_Timer>();
        }
        instance.pending.Add(new KeyValuePair<float, Action>(instance.clock + delay, callback));
    }

    private void Update()
    {
        clock += Time.deltaTime;
        foreach (KeyValuePair<float, Action> timer in pending.ToArray())
        {
            if (timer.Key <= clock && pending.Remove(timer))
            {
                timer.Value();
            }
        }
    }
}
