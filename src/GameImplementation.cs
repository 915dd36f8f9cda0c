using UnityEngine;

/// <summary>
/// The game of one mode prefab. Prepare(false) readies a fresh visit, Prepare(true) and Begin(true)
/// carry on a run after a level switch or a revive.
/// </summary>
public class GameImplementation : UFPSBehaviour, GameInterface
{
    public Cabin Cabin;
    public RunningGameState State;
    public Transform PlayerLocator;
    public bool Pickups;

    /// <summary>
    /// Seconds of intro before the cabin is entered. Zero for modes without an intro.
    /// </summary>
    public float IntroLength;

    /// <summary>
    /// Metres run per second.
    /// </summary>
    public float Speed = 5f;

    private bool running;
    private bool paused;
    private float elapsed;

    /// <summary>
    /// The run's state of the mode last unloaded, carried on by the next mode's Prepare(true).
    /// </summary>
    private static RunningGameState carried;

    public void Initialise()
    {
        running = false;
        paused = false;
    }

    public void Cleanup()
    {
        running = false;
        carried = State;
    }

    public bool ShowPickups()
    {
        return Pickups;
    }

    public Transform GetPlayerLocator()
    {
        return PlayerLocator;
    }

    /// <summary>
    /// A fresh visit un-pauses the world, so the cabin's timers and sounds run until a game begins.
    /// A run carried on after a level switch takes over the old mode's figures.
    /// </summary>
    public void Prepare(bool continuing)
    {
        if (continuing && State && carried)
        {
            State.Distance = carried.Distance;
            State.GameTime = carried.GameTime;
            State.GameKills = carried.GameKills;
            State.BruteGameKills = carried.BruteGameKills;
            State.Blooddrops = carried.Blooddrops;
        }
        carried = null;

        if (!continuing)
        {
            eventHandler.Pause.Set(false);
            if (Cabin)
            {
                Cabin.DoorClicked = false;
                CabinHUD.Show();
            }
        }
    }

    public void Begin(bool continuing)
    {
        if (!continuing)
        {
            if (State)
            {
                State.Reset();
            }
            elapsed = 0;
        }

        CabinHUD.Hide();
        if (State)
        {
            GameHUD.Show();
        }

        running = true;
        paused = false;
        eventHandler.Pause.Set(false);
    }

    public void Pause()
    {
        paused = true;
        eventHandler.Pause.Set(true);
    }

    public void Resume()
    {
        paused = false;
        eventHandler.Pause.Set(false);
    }

    public void Die()
    {
        running = false;
        ReviveDialog.Show();
    }

    /// <summary>
    /// Stops the run and restores the player's health. The run's figures stay for the result
    /// window and are cleared by the next Begin(false).
    /// </summary>
    public void Reset(bool revive)
    {
        running = false;
        vp_FPPlayerDamageHandler damage = PlayerLocator.GetComponent<vp_FPPlayerDamageHandler>();
        damage.m_CurrentHealth = damage.MaxHealth;
    }

    protected override void Update()
    {
        base.Update();

        if (!running || paused)
        {
            return;
        }

        elapsed += Time.deltaTime;
        if (State)
        {
            State.GameTime += Time.deltaTime;
            State.Distance += Speed * Time.deltaTime;
        }

        if (IntroLength > 0 && elapsed >= IntroLength)
        {
            running = false;
            GameLoop.ExecuteCommand(GameCommand.EnterCabin);
        }
    }
}
