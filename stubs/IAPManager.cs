// Stand-in for app-store billing: no purchase is ever paid.
using System;
using UnityEngine;

public class IAPManager
{
    /// <summary>Settable, so a test may put a paying one in place.</summary>
    public static IAPManager Instance { get; set; } = new IAPManager();

    public virtual void Purchase(string productId, Action<bool> callback)
    {
        Debug.Log("IAP: purchase " + productId + " not paid");
        callback(false);
    }
}
