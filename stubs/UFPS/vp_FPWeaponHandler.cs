// Stand-in for UFPS (first-person controller package): the player's weapon switching.
using UnityEngine;

/// <summary>Answers SetWeapon on the event handler of its own GameObject while enabled.</summary>
public class vp_FPWeaponHandler : MonoBehaviour
{
    public int CurrentWeapon;

    private void OnEnable()
    {
        vp_FPPlayerEventHandler handler = GetComponent<vp_FPPlayerEventHandler>();
        if (handler != null)
        {
            handler.Register(this);
        }
    }

    private void OnDisable()
    {
        vp_FPPlayerEventHandler handler = GetComponent<vp_FPPlayerEventHandler>();
        if (handler != null)
        {
            handler.Unregister(this);
        }
    }

    protected virtual bool OnAttempt_SetWeapon(int weapon)
    {
        CurrentWeapon = weapon;
        Debug.Log("Weapon set: " + weapon);
        return true;
    }
}
