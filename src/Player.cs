using UnityEngine;

public class Player : MonoBehaviour
{
    public bool Invincible;

    /// <summary>
    /// The raycaster that lets the cabin's objects be clicked.
    /// </summary>
    public Behaviour Raycaster;

    public void EnableRaycaster()
    {
        Raycaster.enabled = true;
    }

    public void DisableRaycaster()
    {
        Raycaster.enabled = false;
    }
}
