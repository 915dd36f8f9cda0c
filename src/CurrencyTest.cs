/*
 * Test harness that adds a game account and opens the token store. The B and T keys open the store
 * requiring 20 blood or 20 tokens.
 */
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class CurrencyTest : MonoBehaviour
{

    void Start() {
        gameObject.AddComponent<GameAccount>();
	CurrencyWindow.ShowTokens();
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.B)) {
            CurrencyWindow.ShowBlood(20);
        }

        if (Input.GetKeyDown(KeyCode.T)) {
            CurrencyWindow.ShowTokens(20);
        }
    }
}
