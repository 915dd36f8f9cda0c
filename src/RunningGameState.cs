/*
 * The current run's figures, zeroed by Reset and advanced by GameImplementation while a run is
 * going.
 */
using UnityEngine;

public class RunningGameState : MonoBehaviour
{
    public float Distance;
    public float GameTime;
    public int GameKills;
    public int BruteGameKills;
    public int Blooddrops;

    public void Reset()
    {
        Distance = 0;
        GameTime = 0;
        GameKills = 0;
        BruteGameKills = 0;
        Blooddrops = 0;
    }
}
