// Stand-in for UFPS (first-person controller package): the player's event handler.
using UnityEngine;

/// <summary>
/// Register binds a target's OnValue_Pause, OnAttempt_SetWeapon and OnStart_Dead (whichever it
/// has) to these events; Unregister drops them. Readonly, so a copied component gets its own.
/// </summary>
public class vp_FPPlayerEventHandler : MonoBehaviour
{
    public readonly vp_Value<bool> Pause = new vp_Value<bool>("Pause");
    public readonly vp_Attempt<int> SetWeapon = new vp_Attempt<int>("SetWeapon");
    public readonly vp_Activity Dead = new vp_Activity("Dead");

    public void Register(object target)
    {
        Pause.Bind(target);
        SetWeapon.Bind(target);
        Dead.Bind(target);
    }

    public void Unregister(object target)
    {
        Pause.Unbind(target);
        SetWeapon.Unbind(target);
        Dead.Unbind(target);
    }
}
