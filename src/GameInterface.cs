/*
 * The calls a mode's game answers, from setup and begin through pause, death and reset to cleanup.
 */
using UnityEngine;

public interface GameInterface
{
    void Initialise();

    void Cleanup();

    bool ShowPickups();

    Transform GetPlayerLocator();

    void Prepare(bool continuing);

    void Begin(bool continuing);

    void Pause();

    void Resume();

    void Die();

    void Reset(bool revive);
}
