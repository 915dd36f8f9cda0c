// Stand-in for UFPS (first-person controller package): the player's event handler.
using UnityEngine;

/// <summary>
/// Register binds a target's OnValue_Pause, OnAttempt_SetWeapon and OnStart_Dead members (whichever
/// it has) to these events; Unregister drops them. The events are readonly, so a copy of the
/// component gets its own.
/// </summary>
public class vp_FPPlayerEventHandler : MonoBehaviour
{
    public readonly vp_Value<bool> Pause = new vp_Value<bool>("Pause");
    public readonly vp_Attempt<int> SetWeapon = new vp_Attempt<int>("SetWeapon");
    public readonly vp_Activity Dead = new vp_Activity("Dead");

    public void Register(object target)
    {
        foreach (vp_Event e in Events())
        {
            e.Bind(target);
        }
    }

    public void Unregister(object target)
    {
        foreach (vp_Event e in Events())
        {
            e.Unbind(target);
        }
    }

    private vp_Event[] Events()
    {
        return new vp_Event[] { Pause, SetWeapon, Dead };
    }
}
