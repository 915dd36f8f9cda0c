// Stand-in for UFPS (first-person controller package): the player's health.
using UnityEngine;

public class vp_FPPlayerDamageHandler : MonoBehaviour
{
    public float MaxHealth = 10f;
    public float m_CurrentHealth;

    private void Awake()
    {
        m_CurrentHealth = MaxHealth;
    }

    /// <summary>
    /// The hit that takes health from above 0 to 0 or below starts the scene's Dead event; further
    /// hits while health stays at or below 0 do not. An invincible player takes no damage.
    /// </summary>
    public void Damage(float damage)
    {
        Player player = GetComponent<Player>();
        if (player && player.Invincible)
        {
            return;
        }
        bool wasAlive = m_CurrentHealth > 0f;
        m_CurrentHealth -= damage;
        if (wasAlive && m_CurrentHealth <= 0f)
        {
            vp_FPPlayerEventHandler handler = FindObjectOfType<vp_FPPlayerEventHandler>();
            if (handler != null)
            {
                handler.Dead.Start();
            }
        }
    }
}
