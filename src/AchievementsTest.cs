/*
 * Test harness that opens the achievements window once a newly added game account reports ready.
 */
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;


public class AchievementsTest : MonoBehaviour
{
    void Start()
    {
        // The handler is subscribed before the account component is added, so it is already in
        // place when that component starts.
        GameAccount.OnReady += () => { Achievements.Show(); };
        gameObject.AddComponent<GameAccount>();
    }
}
