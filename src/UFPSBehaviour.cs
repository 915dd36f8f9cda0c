using UnityEngine;

/// <summary>
/// Registers with the scene's player event handler while enabled, so the subclass's OnValue_,
/// OnStart_ and OnAttempt_ members are bound to the handler's events.
/// </summary>
public class UFPSBehaviour : MonoBehaviour
{
    private vp_FPPlayerEventHandler handler;

    protected vp_FPPlayerEventHandler eventHandler
    {
        get
        {
            if (handler == null)
            {
                handler = FindObjectOfType<vp_FPPlayerEventHandler>();
            }

            return handler;
        }
    }

    protected virtual void Awake()
    {
    }

    protected virtual void OnEnable()
    {
        eventHandler.Register(this);
    }

    protected virtual void OnDisable()
    {
        if (eventHandler != null)
        {
            eventHandler.Unregister(this);
        }
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }
}
